using System;
using Newtonsoft.Json;

/// <summary>
/// Reads and writes a DateTime as microseconds since 1970-01-01 UTC; the value read is local time.
/// </summary>
public class MicrosecondEpochConverter : JsonConverter
{
    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(DateTime);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        return Epoch.AddTicks(Convert.ToInt64(reader.Value) * 10).ToLocalTime();
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        writer.WriteValue((((DateTime)value).ToUniversalTime() - Epoch).Ticks / 10);
    }
}

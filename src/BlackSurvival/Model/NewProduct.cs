/*
 * Marks a product as new from its start time (inclusive) up to its end time (exclusive), checked
 * against the local clock.
 */
using System;

namespace BlackSurvival.Model
{
    public class NewProduct
    {
        public string productId;
        public DateTime startTime;
        public DateTime endTime;

        public bool IsWithinPeriod()
        {
            DateTime now = DateTime.Now;
            return startTime <= now && now < endTime;
        }
    }
}

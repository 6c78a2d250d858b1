/*
 * Builds the GET request for the task list, and declares the class its answer deserializes into.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using Valvador.Http;

public static class ScenarioApi
{
    public static HttpRequest GetTaskList()
    {
        string url = ApiConstants.Url("/tasks");

        return HttpRequestFactory.Get(url);
    }

    public class TaskResult
    {
        public List<TaskSummary> tasks;
    }
}

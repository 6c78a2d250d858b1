/*
 * Passes exceptions to Unity's console through Debug.LogException.
 */
using System;

namespace Valvador.Log
{
    public static class Logger
    {
        public static void Error(Exception exception)
        {
            UnityEngine.Debug.LogException(exception);
        }
    }
}

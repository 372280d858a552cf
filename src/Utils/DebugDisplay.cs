/*
 * On-screen log: each Unity log message is added to the front of a shared text, which is trimmed
 * to its newest 50000 characters and drawn over the top half of the screen.
 */
using UnityEngine;


namespace ru.alvivex.multiplayer_cars.Utils
{
    public class DebugDisplay : MonoBehaviour
    {
        static string myLog = "";
        private string output;
        private string stack;

        void OnEnable()
        {
            Application.logMessageReceived += Log;
        }

        void OnDisable()
        {
            Application.logMessageReceived -= Log;
        }

        public void Log(string logString, string stackTrace, LogType type)
        {
            output = logString;
            stack = stackTrace;
            // Only the message goes into the log, not the stack trace. The field is static, so all
            // instances share one log.
            myLog = output + "\n" + myLog;
            if (myLog.Length > 50000)
            {
                myLog = myLog.Substring(0, 50000);
            }
        }

        void OnGUI()
        {
            // Assigning the result back keeps any edits typed into the area.
            myLog = GUI.TextArea(new Rect(10, 10, Screen.width - 20, Screen.height/2f), myLog);
        }
    }
}

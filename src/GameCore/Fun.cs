/*
 * Dispatches on a function name: "NewDay" is matched and does nothing, and any other name is
 * written to the Unity log.
 */
using UnityEngine;

namespace GameCore
{
    static class Fun
    {
        public static void UseFunction(string str)
        {
            switch (str)
            {
                case "NewDay":
                    break;
                default:
                    Debug.Log(str);
                    break;
            }
        }

        private static void NewDay()
        {
            
        }

        private static void TimePlus()
        {
            
        }
    }
}

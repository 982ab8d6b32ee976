/*
 * Data for one logic step: LogicAction pairs an int Mood with a list of LogicActionCase entries,
 * each holding a string Mood and a list of ints. The copy constructors build new lists, so editing
 * a copy leaves its source untouched.
 */
using System.Collections.Generic;

namespace GameCore{
    public class LogicAction 
    {
        public int Mood;
        public List<LogicActionCase> Nums = new List<LogicActionCase>();

        public LogicAction(int i)
        {
            Mood = i;
        }
        public LogicAction(LogicAction logicAction)
        {
            Mood = logicAction.Mood;
            for (int i = 0; i < logicAction.Nums.Count; i++) Nums.Add(new LogicActionCase(logicAction.Nums[i]));
        }
    }

    public class LogicActionCase
    {
        public string Mood;
        public List<int> Num = new List<int>();

        public LogicActionCase(string str, int size)
        {
            Mood = str;
            // Starts with size zeros.
            Num = new List<int>(new int[size]);
        }
        public LogicActionCase(LogicActionCase logicAction)
        {
            Mood = logicAction.Mood;
            Num = new List<int>();
            for (int i = 0; i < logicAction.Num.Count; i++) Num.Add(logicAction.Num[i]);
        }
    }
}

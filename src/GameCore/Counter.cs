/*
 * Holds a named counter with a Tayp string; the constructor sets those two and leaves Num at 0.
 */
using UnityEngine;

namespace GameCore {
    //One Counter
    public class Counter {
        public string Name;
        public string Tayp;
        public int Num;

            public Counter(string str, string t) {
            Name = str;
            Tayp = t;
        }
    }
}

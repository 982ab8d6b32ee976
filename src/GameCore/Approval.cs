/*
 * Holds a named boolean flag, and the constructor sets both fields.
 */
namespace GameCore {
    //One Approval
    public class Approval {
        public string Name;
        public bool Logic;

        public Approval(string str, bool use) {
            Name = str;
            Logic = use;
        }
    }
}

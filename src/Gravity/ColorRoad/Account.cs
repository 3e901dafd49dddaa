/*
 * Declares Account, a class with no members beyond an empty public constructor.
 */
using Newtonsoft.Json;

namespace Gravity.ColorRoad {
    public class Account {
        public Account() {
        }
    }
}

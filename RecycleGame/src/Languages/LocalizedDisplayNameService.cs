/*
 * Declares an internal class in the Languages namespace that has no members.
 */
using System.Resources;

namespace RecycleGame.Languages
{
    class LocalizedDisplayNameService
    {
    }
}

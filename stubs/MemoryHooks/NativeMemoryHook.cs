/*
 * Stand-in for the obfuscator's hidden-string runtime, which is not part of these sources. It
 * decodes nothing and holds no text of the program: each id gives the placeholder "s" + id, and
 * the shipped XML tables and the game server stand-in use those placeholders as their names.
 */
namespace MemoryHooks
{
    internal static class NativeMemoryHook
    {
        public static string DecryptResourceString(int id)
        {
            return "s" + id;
        }
    }
}

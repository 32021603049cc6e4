// Stand-in for Module1, the program's helper for the strings it hides: SERT returns its first argument as it is and decodes nothing.
namespace Obsalin
{
    public static class Module1
    {
        public static string SERT(string text, int key) => text;
    }
}

// Stand-in for UnityEngine.Application (Unity engine): Quit raises the HasQuit flag, OpenURL logs the URL.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static bool HasQuit { get; set; }
        public static void Quit() => HasQuit = true;
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }
}

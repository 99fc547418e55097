// Stand-in for EasyMobile's sharing (a device's share sheet, not rebuilt): it prints what would be
// shared.
using UnityEngine;

namespace EasyMobile
{
    public static class Sharing
    {
        public static void ShareScreenshot(string filename, string message) =>
            Debug.Log("[share] screenshot " + filename + ": " + message);
    }
}

// Stand-ins for what the plugin runs on and cannot be had here: plain ones for the BepInEx host and the game's
// AIChara classes, and a small working replacement for the Sideloader mod's manifests and slot resolution.
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace BepInEx
{
    public class BaseUnityPlugin { }
    public class BepInPlugin : Attribute { public BepInPlugin(string guid, string name, string version) { } }
}

namespace Sideloader
{
    public class Manifest { public XDocument manifestDocument; }
    public class Sideloader { public static Dictionary<string, Manifest> Manifests = new Dictionary<string, Manifest>(); }
}

namespace Sideloader.AutoResolver
{
    public class ResolveInfo { public string GUID; public int Slot; public AIChara.ChaListDefine.CategoryNo CategoryNo; public int LocalSlot; }

    public static class UniversalAutoResolver
    {
        public static List<ResolveInfo> LoadedResolutionInfo = new List<ResolveInfo>();

        public static ResolveInfo TryGetResolutionInfo(int slot, AIChara.ChaListDefine.CategoryNo categoryNo, string guid)
        {
            return LoadedResolutionInfo.Find(x => x.Slot == slot && x.CategoryNo == categoryNo && x.GUID == guid);
        }
    }
}

namespace AIChara
{
    public class ChaListDefine { public enum CategoryNo { fo_head } }
    public class ChaFileFace { public int headId; }

    public class ChaControl
    {
        public ChaFileFace fileFace = new ChaFileFace();

        public string InitBaseCustomTextureFace()
        {
            return "chara/mm_base.unity3d";
        }
    }
}

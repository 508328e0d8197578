// The host's part: loads each <manifest.xml> <head slot> pair into Sideloader, starts the plugin, then sets up one face a head.
#:project ../src/ResExtractor
#:property PublishAot=false
#:property Nullable=disable
using System.Reflection;
using System.Xml.Linq;
using AIChara;
using Sideloader.AutoResolver;

// Reads arguments as manifest-path and head-slot pairs, registering each manifest and a fo_head
// resolution entry with its own local slot. Then it runs HeadBundleRedirect's non-public Start by
// reflection and prints InitBaseCustomTextureFace's result for head 0 and each local slot.
var heads = new List<int> { 0 };
// Arguments must come in pairs; a trailing path without a slot makes args[i + 1] throw.
for (int i = 0; i < args.Length; i += 2)
{
    var manifest = new Sideloader.Manifest { manifestDocument = XDocument.Load(args[i]) };
    string guid = manifest.manifestDocument.Root.Element("guid")?.Value;
    // A manifest without a guid element is keyed by its file path instead.
    Sideloader.Sideloader.Manifests[guid ?? args[i]] = manifest;
    // heads starts with 0, so the first pair gets local slot 1001, the second 1002.
    int localSlot = 1000 + heads.Count;
    UniversalAutoResolver.LoadedResolutionInfo.Add(new ResolveInfo { GUID = guid, Slot = int.Parse(args[i + 1]), CategoryNo = ChaListDefine.CategoryNo.fo_head, LocalSlot = localSlot });
    heads.Add(localSlot);
}

typeof(HeadBundleRedirect).GetMethod("Start", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new HeadBundleRedirect(), null);

foreach (int head in heads)
{
    var chaControl = new ChaControl();
    chaControl.fileFace.headId = head;
    Console.WriteLine($"head {head}: {chaControl.InitBaseCustomTextureFace()}");
}

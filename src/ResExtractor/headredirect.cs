/*
 * Redirects the asset bundle path that ChaControl.InitBaseCustomTextureFace loads, for heads added
 * by Sideloader mods. Start applies the Harmony patches, then reads every loaded manifest; a
 * manifest with a Head_Bundle_Redirect element maps its head's resolved local slot to a Path. The
 * transpiler swaps the hard-coded path for a per-character lookup that falls back to the vanilla
 * path.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using HarmonyLib;
using BepInEx;
using System.Reflection.Emit;
using Sideloader;
using Sideloader.AutoResolver;
using AIChara;

[BepInPlugin("HeadBundleRedirect", "HeadBundleRedirect", "1.0")]
public class HeadBundleRedirect : BaseUnityPlugin
{
    /// <summary>
    /// Keyed by the resolved local head id; a later manifest resolving to the same id overwrites an
    /// earlier entry.
    /// </summary>
    static Dictionary<int, string> HeadPathRedirects = new Dictionary<int, string>();

    private const string VANILLA_PATH = "chara/mm_base.unity3d";

    void Start()
    {
        new Harmony("HeadBundleRedirect").CreateClassProcessor(typeof(HeadBundleRedirect)).Patch();
        foreach(var manifest in Sideloader.Sideloader.Manifests.Values) TryLoadXML(manifest.manifestDocument);
    }

    private void TryLoadXML(XDocument manifestDocument)
    {
        var redirectElement = manifestDocument?.Root?.Element("Head_Bundle_Redirect");
        if (redirectElement == null) return;

        string guid = manifestDocument.Root.Element("guid")?.Value;
        if (guid == null) return;

        if (!Int32.TryParse(redirectElement.Attribute("Slot")?.Value, out int slot)) return;

        // Translates the manifest's own slot into the id used at runtime; heads that don't resolve
        // are skipped.
        ResolveInfo info = UniversalAutoResolver.TryGetResolutionInfo(slot, ChaListDefine.CategoryNo.fo_head, guid);
        if (info == null) return;

        string path = redirectElement.Attribute("Path")?.Value;
        if (path == null) return;

        HeadPathRedirects[info.LocalSlot] = path;
    }

    private static string RedirectHeadMaterialBundle(ChaControl cc)
    {
        if (HeadPathRedirects.TryGetValue(cc.fileFace.headId, out var path))
        {
            return path;
        }
        return VANILLA_PATH;
    }

    [HarmonyTranspiler]
    [HarmonyPatch(typeof(ChaControl), "InitBaseCustomTextureFace")]
    private static IEnumerable<CodeInstruction> InitBaseCustomTextureFace(IEnumerable<CodeInstruction> instructions)
    {
        foreach (var instruction in instructions)
        {
            // ldarg_0 pushes the ChaControl instance and the call consumes it, leaving a string
            // where ldstr left one, so the stack stays balanced.
            if (instruction.opcode == OpCodes.Ldstr && (string)instruction.operand == VANILLA_PATH)
            {
                yield return new CodeInstruction(OpCodes.Ldarg_0, null);
                yield return new CodeInstruction(OpCodes.Call, AccessTools.Method(typeof(HeadBundleRedirect), nameof(RedirectHeadMaterialBundle)));
            }
            else
            {
                yield return instruction;
            }
        }
    }
}

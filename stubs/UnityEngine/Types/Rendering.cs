// Stand-in for the engine's rendering objects (UnityEngine.Shader, Material, Mesh, CombineInstance, Renderer,
// MeshRenderer, SkinnedMeshRenderer, TrailRenderer, Light, TextMesh, Font, Graphics, GUI, GUILayout). Nothing is
// drawn: each keeps the values the program sets and gives them back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

        // Any name is found: there are no compiled shaders to miss.
        public static Shader Find(string name)
        {
            // An unknown name gives a new shader here, where the engine gives null for a shader it
            // does not have. The dictionary keeps one shader per name, so asking for the same name
            // again returns the same object.
            if (name == null) return null;
            Shader s;
            lock (shaders)
                if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
        public static void SetGlobalColor(string name, Color value) { lock (globals) globals[name] = value; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> props;

        public Material(Shader shader) { this.shader = shader; props = new Dictionary<string, object>(); name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            props = new Dictionary<string, object>(source.props);
            shaderKeywords = source.shaderKeywords == null ? null : (string[])source.shaderKeywords.Clone();
        }

        public Shader shader { get; set; }
        public string[] shaderKeywords { get; set; }

        // A property exists once it has been given a value.
        public bool HasProperty(string name) { return props.ContainsKey(name); }
        /// <summary>
        /// Unlike HasProperty here, the engine's HasProperty answers from the properties the
        /// material's shader declares, so an unset property it would report is false here. A name
        /// that was never set, or was set with another type, reads as that type's default.
        /// </summary>
        private T Get<T>(string name) { object v; return props.TryGetValue(name, out v) && v is T ? (T)v : default(T); }
        public void SetColor(string name, Color value) { props[name] = value; }
        public Color GetColor(string name) { return Get<Color>(name); }
        public void SetFloat(string name, float value) { props[name] = value; }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name); }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
    }

    public sealed class Mesh : Object
    {
        private readonly List<string> blendShapes = new List<string>();

        public Mesh() { subMeshCount = 1; }

        public int subMeshCount { get; set; }
        /// <summary>
        /// This does nothing here, since the mesh holds no vertices to bound; the engine recomputes
        /// the mesh's bounds from its vertices.
        /// </summary>
        public void RecalculateBounds() { }
        public void Clear() { blendShapes.Clear(); }

        public int blendShapeCount { get { return blendShapes.Count; } }
        public string GetBlendShapeName(int shapeIndex) { return blendShapes[shapeIndex]; }

        // Takes the listed meshes' blend shapes and sub-mesh count (there is no geometry to merge).
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            subMeshCount = mergeSubMeshes ? 1 : combine.Length;
            foreach (var c in combine)
                if (c.mesh != null)
                    foreach (var s in c.mesh.blendShapes) if (!blendShapes.Contains(s)) blendShapes.Add(s);
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
    }

    public class Renderer : Component
    {
        private Material[] shared = new Material[0];
        private bool instanced;

        public bool enabled { get; set; } = true;
        // Nothing is drawn, so nothing is seen.
        public bool isVisible { get { return false; } }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { shared = new[] { value }; instanced = false; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); instanced = false; }
        }
        // The first use gives this renderer its own copies of the shared materials.
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return sharedMaterials; }
            set { sharedMaterials = value; instanced = true; }
        }
        private void Instance()
        {
            if (instanced) return;
            instanced = true;
            if (shared.Length == 0) shared = new[] { new Material(Shader.Find("Standard")) };
            for (int i = 0; i < shared.Length; i++)
                if (shared[i] != null) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public bool updateWhenOffscreen { get; set; }
        /// <summary>
        /// The weight is dropped here and changes nothing, whereas the engine keeps it and deforms
        /// the mesh by that blend shape.
        /// </summary>
        public void SetBlendShapeWeight(int index, float value) { }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public bool autodestruct { get; set; }
    }

    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public sealed class Font : Object
    {
        // Glyphs are drawn into the font's texture on demand; with nothing drawn there is nothing to prepare.
        public void RequestCharactersInTexture(string characters, int size) { }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
    }

    public static class Graphics
    {
        public static void DrawTexture(Rect screenRect, Texture texture) { }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawTexture(Rect position, Texture image) { }
    }

    // Immediate-mode buttons are never pressed: there is no screen to press them on.
    public static class GUILayout
    {
        public static bool Button(string text, params object[] options) { return false; }
    }
}

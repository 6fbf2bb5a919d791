// Stand-in for the Unity engine: Material, how a renderer draws. Keeps the colours, numbers and textures set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Material()
        {
        }

        public Material(Material source)
        {
            if (source != null)
            {
                name = source.name;
                foreach (var pair in source.values) values[pair.Key] = pair.Value;
            }
        }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Color GetColor(string propertyName) => values.TryGetValue(propertyName, out object v) && v is Color c ? c : Color.white;

        public void SetColor(string propertyName, Color value) { values[propertyName] = value; }

        public float GetFloat(string propertyName) => values.TryGetValue(propertyName, out object v) && v is float f ? f : 0f;

        public void SetFloat(string propertyName, float value) { values[propertyName] = value; }

        public Texture GetTexture(string propertyName) => values.TryGetValue(propertyName, out object v) ? v as Texture : null;

        public void SetTexture(string propertyName, Texture value) { values[propertyName] = value; }
    }
}

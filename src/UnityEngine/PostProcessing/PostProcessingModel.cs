namespace UnityEngine.PostProcessing
{
    // Just a custom attribute usable for lists (because the default one does nothing
    // and is annoying to use since you actually have to change every single list
    // attribute just to add an index)
    public sealed class GetSetAttribute : PropertyAttribute
    {
        public readonly string name;
        public bool dirty;

        public GetSetAttribute(string name)
        {
            this.name = name;
        }
    }

    // Min attribute for floats (directly taken from the Unity source code as it was
    // internal)
    public sealed class MinAttribute : PropertyAttribute
    {
        public readonly float min;
        public MinAttribute(float min) { this.min = min; }
    }

    // Custom attribute usable for structs and classes
    public sealed class TrackballAttribute : PropertyAttribute
    {
        public readonly string method;
        public TrackballAttribute(string method) { this.method = method; }
    }

    // Custom attribute for a group of trackballs
    public sealed class TrackballGroupAttribute : PropertyAttribute {}
}

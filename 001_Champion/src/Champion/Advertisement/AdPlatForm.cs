/*
 * Abstract ad source that declares Load, Show and a loaded flag only subclasses can set.
 */
namespace Champion.Advertisement
{
    public abstract class AdPlatForm
    {
        public abstract bool isLoaded { get; protected set; }
        public abstract void Show();
        public abstract void Load();
    }
}

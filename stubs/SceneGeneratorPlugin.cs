// Stand-in for the host program's plug-in interface: what the host calls on a scene generator.
namespace SceneGeneratorPluginInterface
{
    public interface ISceneGeneratorPlugin
    {
        void Initialize();
        bool Create(string file);
        bool SetValue(string name, string value);
    }
}

namespace Norvelix.Core
{
    /// <summary>
    /// A part of the game that CavEngine brings up and passes frames and scene loads to.
    /// </summary>
    public interface ISystem
    {
        void InitSystem();

        void StartSystem(CavEngine engine);

        void UpdateSystem(float dt);

        void OnChangeScene(int index);
    }
}

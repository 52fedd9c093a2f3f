using Game;

namespace Game
{
    class SceneManagerNotify
    {
        public static void Init()
        {
            // Each broadcast's scene name is passed straight to the scene manager singleton's
            // ChangeScene.
            Messenger.AddListener<string>(NotifyTypes.SceneManagerNotify, (sceneName) =>
            {
                SceneManagerController.GetInstance().ChangeScene(sceneName);
            });
        }
    }
}

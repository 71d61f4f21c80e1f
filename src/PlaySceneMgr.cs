/*
 * Chooses the scene behaviour at start-up. It adds a TutorialScene component when GameMgr reports
 * a tutorial and a PlayScene component otherwise, then copies the colour arrays, dice-position
 * arrays and dark background set on this component onto the new one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DiceClient
{
    public class PlaySceneMgr : MonoSingleton<PlaySceneMgr>
    {
        public Color[] color;
        public Color[] teamColor;
        public GameObject[] player1DicesPos;
        public GameObject[] player2DicesPos;
        public GameObject[] player3DicesPos;
        public GameObject[] player4DicesPos;
        public GameObject bgDark;
        public Camera orthoCamera;
        public Camera result3DCamera;
        BasePlayScene playScene;

        public void Start()
        {
            // The 3D result camera is switched off before either scene component is added.
            MonoSingleton<PlaySceneMgr>.Instance.result3DCamera.gameObject.SetActive(false);

            if (GameMgr.Instance.IsTutorial() == true)
            {
                playScene = base.gameObject.AddComponent<TutorialScene>();
            }else
            {
                playScene = base.gameObject.AddComponent<PlayScene>();
            }
            // These copies run right after AddComponent, and Unity calls the new component's Start
            // later, before its first Update, so Start can already read these references.
            playScene.color = color;
            playScene.teamColor = teamColor;
            playScene.player1DicesPos = player1DicesPos;
            playScene.player2DicesPos = player2DicesPos;
            playScene.player3DicesPos = player3DicesPos;
            playScene.player4DicesPos = player4DicesPos;
            playScene.bgDark = bgDark;
        }
    }
}

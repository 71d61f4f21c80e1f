/*
 * Runs the ordinary match scene: after the inherited start-up, it sizes the play UI to GameMgr's
 * player count.
 */
using UnityEngine;

namespace DiceClient
{
    public class PlayScene : BasePlayScene
    {
        protected override void Start()
        {
            base.Start();
            uiPlay.Init(GameMgr.Instance.GetPlayerCount());
        }

        protected override void SetupAllPlayer()
        {
            base.SetupAllPlayer();
        }
    }
}

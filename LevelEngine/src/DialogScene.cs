/*
 * Starts a scripted conversation when any player comes within range of a fixed point. Update
 * stores the player list, then starts the script's "StartScene" conversation and marks every
 * player as talking. Starting a conversation pauses the engine and points the Dialog back at this
 * scene, so the dialog can call EndConversation, which unpauses, hides the dialog and releases the
 * players. EndConversation reads the list saved by Update, so Update must run first. Nothing in
 * this class resets sceneRunning, so a scene starts once.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LevelEngine
{
    public class DialogScene
    {
        Dialog dialog;
        public Script script;
        Vector2 position;
        bool inSpeakingRange;
        /// <summary>
        /// sceneRunning blocks a restart once triggered; sceneFinished is set only by
        /// EndConversation.
        /// </summary>
        public bool sceneRunning, sceneFinished;
        float speakingRadius = 256;
        List<Player> playerList;

        public DialogScene(Dialog dialog, Script script, Vector2 scenePosition)
        {
            this.dialog = dialog;
            this.script = script;
            this.position = scenePosition;
        }

        private bool InSpeakingRange(Player player)
        {
            // Only the horizontal difference is tested, and only one way. With the scene at X
            // 1000, a player at 900 gives 100 < 256 and is in range. A player at 2000 gives -1000,
            // which also counts. Y is ignored.
            if ((position.X - player.position.X) < speakingRadius)
            {
                inSpeakingRange = true;
            }
            else
            {
                inSpeakingRange = false;
            }

            return inSpeakingRange;
        }

        public void Update(List<Player> players)
        {
            playerList = players;

            if (!sceneRunning)
            {
                // The loop continues after a hit, so several players in range each restart the
                // same conversation in the same update.
                for (int i = 0; i < playerList.Count; i++)
                {
                    if (InSpeakingRange(players[i]))
                    {
                        StartConversation("StartScene");
                        sceneRunning = true;


                        for (int j = 0; j < playerList.Count; j++)
                        {
                            playerList[j].Talking = true;
                        }

                        dialog.positionChecked = false;
                    }
                }
            }

        }

        public void StartConversation(string conversationName)
        {
            // Returns before pausing when either is missing, though Update has already set
            // sceneRunning and Talking.
            if (script == null || dialog == null)
                return;

            Engine.paused = true;



            dialog.Enabled = true;
            dialog.Visible = true;
            dialog.FirstFrame = true;
            dialog.dialogScene = this;

            // Conversations are looked up in the script by name.
            dialog.Conversation = script[conversationName];
        }

        public void EndConversation()
        {
            if (script == null || dialog == null)
                return;
            Engine.paused = false;

            dialog.Enabled = false;
            dialog.Visible = false;

            sceneFinished = true;

            // Uses the list from the latest Update; throws if Update never ran.
            for (int j = 0; j < playerList.Count; j++)
            {
                playerList[j].Talking = false;
            }

        }

    }

}

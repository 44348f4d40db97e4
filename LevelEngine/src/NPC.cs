/*
 * Links a sprite to a DialogScene: it checks whether a player is near enough, starts a named
 * conversation on the scene and reads completion back from it.
 */
using Microsoft.Xna.Framework.Graphics;

namespace LevelEngine
{
    //A sprite that speaks through its DialogScene when a player walks up to it.
    public class NPC : AnimatedSprite
    {
        public DialogScene scene;
        float speakingRadius = 256;

        public NPC(Texture2D texture, DialogScene scene)
            : base(texture)
        {
            this.scene = scene;
        }

        public bool CinematicCompleted
        {
            get { return scene.sceneFinished; }
        }

        public bool InSpeakingRange(Player player)
        {
            return (Position.X - player.position.X) < speakingRadius;
        }

        public void StartConversation(string conversationName)
        {
            // A request made while a scene is running is ignored, so a running conversation is
            // never replaced.
            if (!scene.sceneRunning)
            {
                scene.StartConversation(conversationName);
                scene.sceneRunning = true;
            }
        }
    }
}

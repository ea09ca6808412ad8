/*
 * Builds the GameManager prefab as one parentless object carrying every manager component. These
 * include an AudioSource, GameManager, and a GameController whose click, boo and start sounds are
 * clips made in code with only a name, followed by the model, players, purchasing and audio pool.
 */
using Torvotor.DrumsRealGame.Game;
using Torvotor.DrumsRealGame.Utils;
using Torvotor.Purchasing;
using Torvotor.Utils;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        // Prefabs/GameManager: what GameManager's Awake gets from its own object; MidiPlayer's AudioSource comes first.
        static GameObject BuildGameManager()
        {
            GameObject root = Kit.Obj("GameManager");
            root.AddComponent<AudioSource>();
            root.AddComponent<GameManager>();

            // Three boo and three start clips, named Boo1 to Boo3 and Start1 to Start3.
            GameController controller = root.AddComponent<GameController>();
            controller.buttonClickSound = new AudioClip { name = "ButtonClick" };
            controller.booSounds = new AudioClip[]
            {
                new AudioClip { name = "Boo1" }, new AudioClip { name = "Boo2" }, new AudioClip { name = "Boo3" }
            };
            controller.startSounds = new AudioClip[]
            {
                new AudioClip { name = "Start1" }, new AudioClip { name = "Start2" }, new AudioClip { name = "Start3" }
            };

            // The object is active, so each component's Awake runs as it is added, and this
            // AddComponent order is also the order of the Awake calls.
            root.AddComponent<GameModel>();
            root.AddComponent<MidiPlayer>();
            root.AddComponent<NativePlayer>();
            root.AddComponent<PurchasingManager>();
            root.AddComponent<AudioSourcePool>();
            return root;
        }
    }
}

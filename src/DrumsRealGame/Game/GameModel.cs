/*
 * Holds the current game state. Every assignment, even of the same value, raises the static
 * OnGameStateChange with the new state and logs it.
 */
using UnityEngine;

namespace Torvotor.DrumsRealGame.Game {
  public class GameModel : MonoBehaviour {
    private GameModel.GameStates gameState;

    public static event GameModel.GameStateEvent OnGameStateChange;

    public GameModel.GameStates GameState {
      get {
        return this.gameState;
      }
      set {
        this.gameState = value;
        if (GameModel.OnGameStateChange != null)
          GameModel.OnGameStateChange(this.gameState);
        Debug.Log("gameState: " + this.gameState);
      }
    }

    public delegate void GameStateEvent(GameModel.GameStates state);

    public enum GameStates {
      Run,
      Pause,
      Stop,
      CountToStart,
    }
  }
}

using UnityEngine;

public static class Game
{
    public enum gameState
    {
        Menu,
        Garage,
        Fortune,
        Trip,
        PreRace,
        Race,
        PausedRace,
        PrevState,
        Finish,
        FinalComics
    }

    public enum Scene
    {
        Menu,
        Comics,
        Garage,
        Fortune,
        Trip,
        TripEndless
    }

    public static gameState currentState = gameState.Menu;
    private static gameState prevState = gameState.Menu;

    public static Scene CurrentScene { get; private set; }

    public static void OnStateChange(gameState state)
    {
        if (state == gameState.PausedRace)
        {
            if (currentState != gameState.PausedRace)
                prevState = currentState;
            currentState = state;
            Time.timeScale = 0f;
            return;
        }

        Time.timeScale = 1f;
        currentState = state == gameState.PrevState ? prevState : state;
    }

    public static void LoadLevel(Scene scene)
    {
        CurrentScene = scene;
        if (scene == Scene.Trip || scene == Scene.TripEndless)
        {
            Entrance.SetLevelType(scene);
            Application.LoadLevel("Trip");
        }
        else
        {
            Application.LoadLevel(scene.ToString());
        }
    }
}

/*
 * Sets up the main menu when its scene starts: marks the game state as Menu, builds a MenuModel
 * around the scene's MenuView and starts the tutorial. Half a second later it connects to
 * GameCenter.
 */
using System;
using UnityEngine;

public class MenuInitializator : MonoBehaviour
{
    #region Var

    private MenuModel _model;

    #endregion

    #region MonoBehaviour

    private void Start()
    {
        InitMenu();

        TutorialLogic.InitTutorial();

        Utilities.instance.RunAfterTime(0.5f, InitGameCenter);
    }

    /// <summary>
    /// Static, so it outlives scene reloads and GameCenter.Init runs once per app run.
    /// </summary>
    private static bool isConnectionTried = false;
    private void InitGameCenter()
    {
        if (!isConnectionTried)
        {
            isConnectionTried = true;
            GameCenter.Instance.Init();
        }
    }
    #endregion

    #region Void

    private void InitMenu()
    {
        Game.OnStateChange(Game.gameState.Menu);

        GameObject view = FindObjectOfType<MenuView>().gameObject;
        IMenuView script = (IMenuView)view.GetComponent(typeof(IMenuView));

        Action<Progress.Settings> callback = (Progress.Settings settings) =>
        {
        };

        _model = new MenuModel(script, Progress.settings, callback);
    }

    #endregion
}

public static class TutorialLogic
{
    enum Step { Wait, Shown, Done }

    static bool isStarted;
    static Step jumpStep;
    static Step shootStep;

    public static void InitTutorial()
    {
        isStarted = false;
        jumpStep = Step.Wait;
        shootStep = Step.Wait;
    }

    public static void Reset()
    {
        Progress.tutorial.isRaceShown = false;
        Progress.tutorial.isBoostersShown = false;
        Progress.tutorial.isLeaderboardShown = false;
        InitTutorial();
    }

    public static bool OnMenuPlayClick()
    {
        if (Progress.tutorial.isRaceShown)
            return false;

        Game.LoadLevel(Game.Scene.Trip);
        return true;
    }

    public static void OnGameTutorialStarted()
    {
        InitTutorial();
        isStarted = true;
    }

    // race steps, run by the tutorial pattern's GameTriggers
    public static void TutorialJump()
    {
        if (!isStarted || jumpStep != Step.Wait) return;
        jumpStep = Step.Shown;
        TutorialGUI.TutorialJump(true);
    }

    public static void TutorialShoot()
    {
        if (!isStarted || shootStep != Step.Wait) return;
        shootStep = Step.Shown;
        TutorialGUI.TutorialShoot(true);
    }

    // the race controls
    public static void OnJump()
    {
        if (jumpStep != Step.Shown) return;
        jumpStep = Step.Done;
        TutorialGUI.TutorialJump(false);
    }

    public static void OnFire()
    {
        if (shootStep != Step.Shown) return;
        shootStep = Step.Done;
        TutorialGUI.TutorialShoot(false);
    }
}

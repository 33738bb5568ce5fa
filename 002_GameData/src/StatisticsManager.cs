/// <summary>
/// Sends the game's statistics to the analytics service, in one session started at boot.
/// </summary>
public class StatisticsManager : GlobalSingletonBehaviour<StatisticsManager>
{
    bool _sessionStarted;

    public static void Initialize()
    {
        current.StartSession();
    }

    public void LogNewGame(int difficulty)
    {
        Analytics.LogEvent("NewGame", "difficulty", difficulty.ToString());
    }

    public void LogCrossPromoTap()
    {
        Analytics.LogEvent("CrossPromoTap");
    }

    void StartSession()
    {
        if (_sessionStarted)
            return;
        _sessionStarted = true;
        Analytics.StartSession();
    }
}

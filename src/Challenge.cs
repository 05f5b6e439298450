/// <summary>
/// One challenge; Challenges makes a single instance of each subclass and runs its
/// [ChallengeTrigger] methods until it is Complete.
/// </summary>
public abstract class Challenge {
    public bool Complete;
    /// <summary>
    /// Only active challenges are listed on the HUD.
    /// </summary>
    public bool IsActive;

    public abstract void OnComplete();

    /// <summary>
    /// Lines for the HUD list: a title, then the progress.
    /// </summary>
    public abstract string[] DisplayInfo();

    /// <summary>
    /// Called once, right after the instance is made when the game loads.
    /// </summary>
    public abstract void OnLoaded();
}

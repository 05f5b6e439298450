using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void Start_SpaceShowsTheSaveSlots()
    {
        Play.Start("Main Menu");
        Play.Keys("wait 2");
        Assert.Contains("[Help text] Press Space to continue...", Play.Output);
        Assert.Null(GameObject.Find("Slot1"));
        Play.Keys("Space", "wait 2");
        Assert.NotNull(GameObject.Find("Slot1"));
    }
}

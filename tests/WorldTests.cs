using TMPro;
using UnityEngine;
using Xunit;

public class WorldTests
{
    private static string Text(string name) => GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;

    private static Vector3 PlayerAt => UserCombat.Player.transform.position;

    [Fact]
    public void Job33_HelpPrompts_NearestShownAndInteractionKeyRunsIt()
    {
        Play.Start();
        CampaignScene.Plaque(new Vector3(0.9f, 0, 0), ("Page", "Text"));
        var pickup = CampaignScene.WeaponPickup(Weapon.WeaponEnum.Sniper, new Vector3(-0.5f, 0, 0));
        Play.Keys("wait 2");
        Assert.Equal("Press E to pick up.", Text("Help text"));
        Play.Keys("E", "wait 2");
        Assert.False(pickup);
        Assert.Equal("Press E to read the plaque.", Text("Help text"));
    }

    [Fact]
    public void Job34_HugeHelpPanel_FreezesTheGameUntilClosed()
    {
        Play.Start();
        Play.Keys("wait 1");
        var author = UserCombat.Singleton;
        HugeHelpText.Add(new Prompt { Author = author, Title = "Welcome", Text = "Read me", Callback = () => HugeHelpText.Remove(author) });
        var start = PlayerAt;
        Play.Keys("W", "W", "W");
        Assert.True(GameObject.Find("HugeHelpPanel"));
        Assert.Equal("Welcome", Text("HugeHelpTitle"));
        Assert.Equal(0, Time.timeScale);
        Assert.False(UserCombat.Singleton.enabled);
        Assert.Equal(start, PlayerAt);
        Play.Keys("E", "W", "W");
        Assert.Null(GameObject.Find("HugeHelpPanel"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(UserCombat.Singleton.enabled);
        Assert.True(PlayerAt.z > start.z);
    }

    [Fact]
    public void Job35_GuideLine_PrintedLetterByLetter()
    {
        Play.Start();
        Play.Keys("wait 1");
        GuideText.Prompt("Go");
        Play.Keys("wait 1");
        Assert.Equal("G", Text("GuideText"));
        Play.Keys("wait 20");
        Assert.Equal("Go", Text("GuideText"));
    }

    [Fact]
    public void Job36_DialogTrigger_ShowsItsDialogOnce()
    {
        Play.Start();
        CampaignScene.DialogTrigger(new Vector3(0, 0, 2), "Welcome, builder.", 0.5f);
        Play.Keys("wait 60");
        Assert.Null(GameObject.Find("DialogPanel"));
        for (var i = 0; i < 40; i++) Play.Keys("W");
        Assert.True(GameObject.Find("DialogPanel"));
        Assert.Equal("Welcome, builder.", Text("DialogText"));
        Play.Keys("wait 40");
        Assert.Null(GameObject.Find("DialogPanel"));
        for (var i = 0; i < 80; i++) Play.Keys("S");
        for (var i = 0; i < 80; i++) Play.Keys("W");
        Assert.Null(GameObject.Find("DialogPanel"));
    }
}

using UnityEngine;
using Xunit;
using static Host;

public class RideTests
{
    [Fact]
    public void Btn1TravelsAlongTheLocationPathAndShowsItsMenuOnArrival()
    {
        Open(Scenes.Ride);
        Obj("TutorialPopup").SendMessage("Btn1");
        var log = Log(() => Obj("GameScreen").SendMessage("btn_1"));
        Assert.Contains("LocationSign animation plays Widrawl", log);
        Assert.False(Obj("btn_1").activeSelf);
        RunUntil(() => Obj("Menu").activeSelf);
        Assert.Equal(Obj("P3").transform.position, Obj("Player").transform.position);
        Assert.False(Obj("GameScreen").activeSelf);
    }
}

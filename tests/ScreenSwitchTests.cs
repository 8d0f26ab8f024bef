using System.IO;
using UnityEngine;
using Xunit;

public class ScreenSwitchTests : AppTest
{
    [Fact]
    public void WelcomeButtonSlidesTheLoginScreenInWithTheStoredUser()
    {
        File.WriteAllText(Path.Combine(DataPath, "PlayerPrefs.json"), "{\"username\":\"13800000001\"}");

        Do("click Panel/BtnImmediateExperience", "wait 0.1");
        Assert.True(GameObject.Find("UI Root/LoginGroup").transform.localPosition.x < 0, "the login screen is still sliding in from the left");
        Do("wait 0.5");

        Assert.Null(GameObject.Find("UI Root/ShowGroup"));
        Assert.Equal(Vector3.zero, GameObject.Find("UI Root/LoginGroup").transform.localPosition);
        Assert.Contains("UI Root/LoginGroup/InputAccount [input] \"13800000001\"", Show());
    }
}

using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Game {
	[Fact]
	public void FirstRunGivesCoinsAndGuidAndSaveRefusesEmptyName() {
		Assert.Equal(10000, PlayerPrefs.GetInt("Money"));
		Assert.Equal(-1, PlayerPrefs.GetInt("SelectedVehicle"));
		Assert.True(System.Guid.TryParse(PlayerPrefs.GetString("GUID"), out _));
		EnterUsername enter = Object.FindObjectOfType<EnterUsername>();
		enter.textInput.text = "";
		enter.Save();
		Wait(2);
		Assert.Equal("", PlayerPrefs.GetString("UserName"));
		Assert.True(enter.gameObject.activeSelf);
	}
}

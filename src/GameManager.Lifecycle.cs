using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Advertisements;
using System.Runtime;

public partial class GameManager : MonoBehaviour
{
	void Start()
	{
		// Listen on language change.
		languageManager.OnChangeLanguage += SetupLocalizedText;

		// Set the language.
		string language = "en";
		// The fallback covers every system language other than English and Polish. The date
		// culture is kept in step with the interface language.
		dateSystemLanguage = "en-GB";

		switch(Application.systemLanguage)
		{
			case SystemLanguage.English:
				language = "en";
				dateSystemLanguage = "en-GB";
				break;
			
			case SystemLanguage.Polish:
				language = "pl";
				dateSystemLanguage = "pl-PL";
				break;

			default:
				language = "en";
				dateSystemLanguage = "en-GB";
				break;
		}

		// Change the language.
		languageManager.ChangeLanguage(language);

		// Setup localized text for our goods.
        goodsRespectivelyToUser = new string[] { STRING_GOODS_GRAIN, STRING_GOODS_COAL, STRING_GOODS_FRUITS, STRING_GOODS_FISHES, STRING_GOODS_SALT, STRING_GOODS_WINE,
                                                                   STRING_GOODS_SPICES, STRING_GOODS_MEDICINES, STRING_GOODS_IRON, STRING_GOODS_NARCOTICS, STRING_GOODS_POISON,
                                                                   STRING_GOODS_BRONZE, STRING_GOODS_RUBIES, STRING_GOODS_WEAPON };
		
        lost = new string[] { STRING_LOST1, STRING_LOST2, STRING_LOST3, STRING_LOST4, STRING_LOST5 };

        itemNames = new string[] { STRING_ITEM_NAME1, STRING_ITEM_NAME2, STRING_ITEM_NAME3, STRING_ITEM_NAME4, STRING_ITEM_NAME5, STRING_ITEM_NAME6 };

        whatToModifyLocalized = new string[] { STRING_TOMODIFY_CARAVANSPEED, STRING_TOMODIFY_PARTYATTACK, STRING_TOMODIFY_PARTYDEFENSE, STRING_TOMODIFY_CHANCETOFLEE };
		
		//If we've saved the player's PlayerPrefs, load them in.
		if (PlayerPrefs.HasKey("Gold" + SceneManager.GetActiveScene().buildIndex))
		{
			// Per-island progress uses keys suffixed with the build index, so each island has its
			// own save.
			LoadPrefs();
		}

		{
			//First aid for the ads, it will be turned off as soon as iap data is loaded
			if (!PlayerPrefs.HasKey("ProductBoughtRemoveBanner"))
			{
				// The banner is shown until a purchase record exists. Showing it first and hiding
				// it later avoids a layout without room for the banner.
				ShowingBanner = true;
				TurnBannerUIOnOff();
			}else{
				ShowingBanner = false;
			}
		}

		//If it's the player's first time
		if(!PlayerPrefs.HasKey("Gold"+SceneManager.GetActiveScene().buildIndex))
		{
			actualCaravanName.text = STRING_CARAVAN_NAME1;

			// Overall statistics are stored without the scene index, so they carry over between
			// islands. Only a first ever run starts them at zero.
			if(!PlayerPrefs.HasKey("OverallProfit"))
			{
				stats.SetOverallProfit(0, true);
				stats.SetFictionalProfit(0);
				stats.SetTravels(0);
				stats.SetQuestsDone(0);
				stats.SetFightsWon(0);
				stats.SetFightsLost(0);
			}else{
				stats.SetOverallProfit(PlayerPrefs.GetInt("OverallProfit"), true);
				stats.SetFictionalProfit(PlayerPrefs.GetInt("FictionalProfit"));
				stats.SetTravels(PlayerPrefs.GetInt("OverallTravels"));
				stats.SetQuestsDone(PlayerPrefs.GetInt("OverallQuests"));
				stats.SetFightsWon(PlayerPrefs.GetInt("OverallFightsWon"));
				stats.SetFightsLost(PlayerPrefs.GetInt("OverallFightsLost"));
			}
		}

		//In new islands fictional profit is raised to at least the island's income milestone.
		if(SceneManager.GetActiveScene().buildIndex > 1)
		{
			//If fictional profit is not above the milestone
			if(stats.GetFictionalProfit() <= NEW_ISLAND_INCOME_MILESTONES[SceneManager.GetActiveScene().buildIndex - 2])
			{
				//If overall profit is higher than limit
				if(stats.GetOverallProfit() > NEW_ISLAND_INCOME_MILESTONES[SceneManager.GetActiveScene().buildIndex - 2])
				{
					//Set fictionals profit as the overall profit, so it is easier to calculate
					stats.SetFictionalProfit(stats.GetOverallProfit());
				}else{
					//If overall profit is lower than limit, set limit as fictional profit
					stats.SetFictionalProfit(NEW_ISLAND_INCOME_MILESTONES[SceneManager.GetActiveScene().buildIndex - 2]);
				}
			}
		}
		
		// The caravan type is read from the last character of the sprite name, so every caravan
		// sprite name must end in a single digit. A non-digit ending makes Convert.ToInt32 throw
		// and stops the rest of Start. A digit outside 1 to 5 keeps the name set earlier.
		caravanNumber = Convert.ToInt32(actualCaravanImage.sprite.name.Substring(actualCaravanImage.sprite.name.Length - 1, 1));

		switch(caravanNumber)
		{
			case 1: 
				actualCaravanName.text = STRING_CARAVAN_NAME1;
				break;
			
			case 2:
				actualCaravanName.text = STRING_CARAVAN_NAME2;
				break;

			case 3:
				actualCaravanName.text = STRING_CARAVAN_NAME3;
				break;
			case 4:
				actualCaravanName.text = STRING_CARAVAN_NAME4;
				break;
			case 5:
				actualCaravanName.text = STRING_CARAVAN_NAME5;
				break;
		}

		//Switch off all caravan buttons, so those of the other caravans won't be visible
		SwitchOffCaravanButtons();

		//Check iap status again, just in case
		PurchaseManager.CheckBoughtProducts();

		//Start music
		AudioManager.instance.PlayMusic();
		
		//Player has played the island
		PlayerPrefs.SetString("Island" + SceneManager.GetActiveScene().buildIndex, "true");

		//Quest ad over
		questAd = false;
		
		//Hide every panel, show only map.
		achievementsPanel.SetActive(false);
		caravanPanel.SetActive(false);
		marketplacePanel.SetActive(false);
		mercenariesPanel.SetActive(false);
		tavernPanel.SetActive(false);
		mapPanel.SetActive(true);

		//Set up variables so the player can open and close panels
		activePanel = mapPanel;
		// No tab button is active while the map is the open panel.
		activeButton = null;
		
		//No accidents.
		robbedStranger = false;
		helpedStranger = false;
		
		//Initialize arrays and get current island towns.
		townsGameObjects = GameObject.FindGameObjectsWithTag("Town");
		
		//Get towns names
		switch(SceneManager.GetActiveScene().buildIndex)
		{
			case 1: 
				townNames = scene1TownNames; 
				break;
			case 2: 
				townNames = scene2TownNames; 
				break;
			case 3: 
				townNames = scene3TownNames; 
				break;
			case 4: 
				townNames = scene4TownNames; 
				break;
			case 5: 
				townNames = scene5TownNames; 
				break;
			default: 
				for(int i = 0; i < TOWNS_NUMBER; i++)
				{
					// This branch runs only for a scene without its own town-name array.
					townNames[i] = "Debug: add array with town names";
				}
			break;
		}
		
		//Get the info panel from the canvas, so it can be used later.
		thankyouScreen = GameObject.Find("Canvas").transform.FindChild("ThankYouPanel").gameObject;
		
		//Adjust caravan image to first town
		caravanTravelImage.transform.position = actualTownTransform.position;

		// This is cached for Update, which checks the scroll position every frame to move the gold
		// and date texts.
		mapScrollRect = mapPanel.GetComponent<ScrollRect>();

		// Setup merchandise slots.
		Items();
		
		// Generate market prices.
		RefreshMarketplacePrices();
		
		// Generate mercenaries.
		RefreshOwned();
		// The owned count is refreshed first so the generated mercenaries reflect what the player
		// already has.
		GenerateRandomMercenaries();
		
		// Refresh UI.
		RefreshGold();
		RefreshCargo();
		RefreshOwned();
		RefreshDate();
		RefreshMercenaries();
		RefreshActiveQuests();
		
		//Refresh owned and enchanted items
		RefreshOwnedItems();
		RefreshEnchantedItemsPresentation();
		
		//Change active town text look
		Text actualTownText = actualTownTransform.gameObject.GetComponentInChildren<Text>();
		
		actualTownText.fontSize = 16;
		actualTownText.color = Color.black;
		
		// Resources.Load finds the sprite only if an asset named activeTown is under a Resources
		// folder. Otherwise it returns null and the town image loses its sprite.
		Sprite activeTownSprite = Resources.Load("activeTown", typeof(Sprite)) as Sprite;
		
		actualTownTransform.gameObject.GetComponent<Image>().sprite = activeTownSprite;

		//No accident yet.
		for(int i = 0; i < accidentFlags.Length; i++)
		{
			// Accident flags are cleared on every start, so accidents never carry over from a
			// save.
			accidentFlags[i] = false;
		}
		
		Transform caravanInfo = caravanPanel.transform.FindChild("CaravanTypePanel").FindChild("CaravanInfo");
		
		if(caravanNumber == 1)
		{
			caravanInfo.FindChild("CrewLimit").GetComponent<Text>().text = STRING_CARAVAN_CREWLIMIT1;
			// These cargo limits are display text only, one fixed value per caravan type.
			caravanInfo.FindChild("CargoLimit").GetComponent<Text>().text = "30";
		}else if(caravanNumber == 2)
		{
			caravanInfo.FindChild("CrewLimit").GetComponent<Text>().text = STRING_CARAVAN_CREWLIMIT2;
			caravanInfo.FindChild("CargoLimit").GetComponent<Text>().text = "50";
		}else if(caravanNumber == 3)
		{
			caravanInfo.FindChild("CrewLimit").GetComponent<Text>().text = STRING_CARAVAN_CREWLIMIT3;
			caravanInfo.FindChild("CargoLimit").GetComponent<Text>().text = "100";
		}else if(caravanNumber == 4)
		{
			caravanInfo.FindChild("CrewLimit").GetComponent<Text>().text = STRING_CARAVAN_CREWLIMIT4;
			caravanInfo.FindChild("CargoLimit").GetComponent<Text>().text = "200";
		}else if(caravanNumber == 5)
		{
			caravanInfo.FindChild("CrewLimit").GetComponent<Text>().text = STRING_CARAVAN_CREWLIMIT5;
			caravanInfo.FindChild("CargoLimit").GetComponent<Text>().text = "350";
		}
		
		//Check active spots for merchandises
		SetMerchandisesStatus();
		
		//Count unlocked merchandises, starting from the default ones.
		unlockedMerchandises = 4;
		
		//To get correct count with banners
		if(ShowingBanner)
		{
			// Merchandise slots exist twice, for the banner and no-banner layouts. Only the set
			// matching ShowingBanner is counted, on top of the 4 default goods.
			for(int i = 0; i < merchandisesBanner.Length; i++)
			{
				if(merchandisesBanner[i].transform.FindChild("Image").gameObject.activeSelf)
				{
					unlockedMerchandises++;
				}
			}
		}else{
			//Count merchandises without banners
			for(int i = 0; i < merchandises.Length; i++)
			{
				if(merchandises[i].transform.FindChild("Image").gameObject.activeSelf)
				{
					unlockedMerchandises++;
				}
			}
		}
		
		//Generate our random travels/quests
		GenerateRandomQuests();
		
		//Check the internet connection
		StartCoroutine(CheckInternetConnection());

		//At last.
		gameInitialized = true;
	}
	
	/// <summary>
	/// Movement runs only while neither Accident03 nor Accident05 is shown, so those accident
	/// screens pause the caravan mid-route.
	/// </summary>
	void Update()
	{
		// Keep time since last ad played.
		timeSinceLastAd += Time.deltaTime;
		
		// If ad is ready and it's been at least 6 mins
		if (Advertisement.IsReady("rewardedVideo") && timeSinceLastAd >= 6.0f * 60.0f)
		{
			// A rewarded video is offered once the ad is ready and at least 360 seconds have
			// passed.
			ShowRewardedAdQuest();
		}
		
		//Move caravan on map if travelPanel is activated.
		if (travelPanel.activeSelf && !travelPanel.transform.FindChild("Accident03").gameObject.activeSelf && !travelPanel.transform.FindChild("Accident05").gameObject.activeSelf)
		{
			//Move caravan.
			Slider travelSlider = travelPanel.GetComponentInChildren<Slider>();
			
			// The slider shows the remaining distance as a fraction of travellingDistance. For
			// example, 3 units left out of 12 gives 0.25. It is measured before this frame's move,
			// so it lags one frame behind the image.
			travelSlider.value = Vector3.Distance(caravanTravelImage.transform.position, actualTownTransform.position) / travellingDistance;
			
			// This moves toward the previous frame's target, and to is refreshed only afterwards.
			// If the destination changes, the caravan follows it one frame late.
			caravanTravelImage.transform.position = Vector3.MoveTowards(caravanTravelImage.transform.position, to , Time.deltaTime * travelSpeed);
			
			to = actualTownTransform.position;
			
			//If it's done...
			if (travelSlider.value <= 0)
			{
				DoneTravelling();
			}
		}
		
		//Move achievement notification depending on if it's achieved or not.
		if (showAchNotification)
		{
			Vector3 positionConsole = console.transform.position;
			
			// The achievement notice slides down into view while showAchNotification is set, and
			// back up to y 5.6 otherwise.
			console.transform.position = Vector3.MoveTowards(positionConsole, new Vector3(positionConsole.x, 4.376241f, positionConsole.z), Time.deltaTime * 2);
		}else
		{
			Vector3 positionConsole = console.transform.position;
			
			console.transform.position = Vector3.MoveTowards(positionConsole, new Vector3(positionConsole.x, 5.6f, positionConsole.z), Time.deltaTime * 2);
		}
		
		//Tabs
		if (travelPanel.activeSelf)
		{
			if (ShowingBanner)
			{
				Vector3 posTab = tabsBanner.position;
				// The tab bars drop lower during travel. Each layout has its own resting height
				// and speed.
				tabsBanner.position = Vector3.MoveTowards(posTab, new Vector3(posTab.x, -5.688191f, posTab.z), Time.deltaTime * 4);
			}else
			{
				Vector3 posTab = tabsNoBanner.position;
				tabsNoBanner.position = Vector3.MoveTowards(posTab, new Vector3(posTab.x, -5.688191f, posTab.z), Time.deltaTime * 3.5f);
			}

		}else if (ShowingBanner)
		{
			Vector3 posTab = tabsBanner.position;
			tabsBanner.position = Vector3.MoveTowards(posTab, new Vector3(posTab.x, -3.75196f, posTab.z), Time.deltaTime * 4);
		}else
		{
			Vector3 posTab = tabsNoBanner.position;
			tabsNoBanner.position = Vector3.MoveTowards(posTab, new Vector3(posTab.x, -4.375f, posTab.z), Time.deltaTime * 3.5f);
		}
		
		//Gold and date text.
		if (mapScrollRect.verticalNormalizedPosition >= 0.99f && mapPanel.activeSelf)
		{
			Vector3 positionGold = goldText.transform.parent.position;

			goldText.transform.parent.position = Vector3.MoveTowards(positionGold, new Vector3(positionGold.x, 5.376648f, positionGold.z), Time.deltaTime * 2);
			// The date text moves in local canvas units, so its speed is in the hundreds while the
			// world-space moves use 2.
			dateText.GetComponent<RectTransform>().localPosition = Vector3.MoveTowards(dateText.GetComponent<RectTransform>().localPosition, new Vector3(-337.2f, dateText.GetComponent<RectTransform>().localPosition.y, dateText.GetComponent<RectTransform>().localPosition.z), Time.deltaTime * 450);
		}else
		{
			Vector3 positionGold = goldText.transform.parent.position;

			goldText.transform.parent.position = Vector3.MoveTowards(positionGold, new Vector3(positionGold.x, 4.688786f, positionGold.z), Time.deltaTime * 2);	
			dateText.GetComponent<RectTransform>().localPosition = Vector3.MoveTowards(dateText.GetComponent<RectTransform>().localPosition, new Vector3(-137.2f, dateText.GetComponent<RectTransform>().localPosition.y, dateText.GetComponent<RectTransform>().localPosition.z), Time.deltaTime * 500);
		}
	}

	/// <summary>
	/// Unsubscribing keeps the language manager from calling back into a destroyed object after a
	/// scene change.
	/// </summary>
	void OnDestroy()
	{
		// Remove callback if we go "out of scope".
		languageManager.OnChangeLanguage -= SetupLocalizedText;
	}

	// Make sure to save data on app pause. Devices can enter sleep and be terminated without warning.
	void OnApplicationPause(bool pauseStatus)
	{
		// Saving waits for gameInitialized, which is set only at the end of Start. A pause during
		// setup must not write half-built state over the saved game.
		if(pauseStatus && gameInitialized)
		{
			SavePrefs();
		}
	}
}

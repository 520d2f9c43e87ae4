using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;



using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using SmartLocalization;

public partial class GameManager : MonoBehaviour
{
    private void SwitchOffCaravanButtons()
    {
        Transform t = caravanPanel.transform.FindChild("ChangeCaravanPanel");
        switch (caravanNumber)
        {
            case (2):
                t.transform.FindChild("Type02").transform.FindChild("ChangeToButton").gameObject.SetActive(false);
                break;
            case (3):
                t.transform.FindChild("Type02").transform.FindChild("ChangeToButton").gameObject.SetActive(false);
                t.transform.FindChild("Type03").transform.FindChild("ChangeToButton").gameObject.SetActive(false);
                break;
            case (4):
                t.transform.FindChild("Type02").transform.FindChild("ChangeToButton").gameObject.SetActive(false);
                t.transform.FindChild("Type03").transform.FindChild("ChangeToButton").gameObject.SetActive(false);
                t.transform.FindChild("Type04").transform.FindChild("ChangeToButton").gameObject.SetActive(false);
                break;
            case (5):
                t.transform.FindChild("Type02").transform.FindChild("ChangeToButton").gameObject.SetActive(false);
                t.transform.FindChild("Type03").transform.FindChild("ChangeToButton").gameObject.SetActive(false);
                t.transform.FindChild("Type04").transform.FindChild("ChangeToButton").gameObject.SetActive(false);
                t.transform.FindChild("Type05").transform.FindChild("ChangeToButton").gameObject.SetActive(false);
                break;
        }

    }

    private void HireStranger(Mercenary _mercenary)
    {

        for (int i = 0; i < ownedMercenaries.Length; i++)
        {
            if (ownedMercenaries[i] == null)
            {
                ownedMercenaries[i] = _mercenary;
                break;
            }
        }
    }

    private void SavePurchasePrices()
    {
        for (int i = 0; i < goodsRespectively.Length; i++)
        {

            // Para almacenar el último precio al que se adquirió el producto:

            if (ownedGoods[i]>0)
            {
                purchasePrices[i] = actualTownGoods[i].GetPrice();
                purchaseStock[i] = ownedGoods[i];
            }

        }
    }
    private void SetMerchandiseUnlocked(GameObject target)
    {
        int counter = target.transform.childCount;
        for (int i = 0; i < counter; i++)
        {
            target.transform.GetChild(i).gameObject.SetActive(true);
        }
        target.transform.FindChild("LockedPanel").gameObject.SetActive(false);
        
    }

    private void SetMerchandiseLocked(GameObject target, int position)
    {
        int counter = target.transform.childCount;
        for (int i = 0; i < counter; i++)
        {
            target.transform.GetChild(i).gameObject.SetActive(false);
        }

        target.transform.FindChild("LockedPanel").gameObject.GetComponentInChildren<Text>().text = string.Format(STRING_MERCHANDISE_UNLOCKGOAL, INCOME_MILESTONES[position]);
        target.transform.FindChild("LockedPanel").FindChild("Image").GetComponent<Image>().sprite = Resources.Load("padlock", typeof(Sprite)) as Sprite;
        target.transform.FindChild("LockedPanel").gameObject.SetActive(true);
    }

    private void SetMerchandiseUnavailable(GameObject target)
    {
        int counter = target.transform.childCount;
        for (int i = 0; i < counter; i++)
        {
            target.transform.GetChild(i).gameObject.SetActive(false);
        }

        target.transform.FindChild("LockedPanel").gameObject.GetComponentInChildren<Text>().text = STRING_MERCHANDISE_UNAVAILABLE;
        target.transform.FindChild("LockedPanel").FindChild("Image").GetComponent<Image>().sprite = Resources.Load("unavailable", typeof(Sprite)) as Sprite;
        target.transform.FindChild("LockedPanel").gameObject.SetActive(true);
    }

    private void SetMerchandisesStatus()
    {
        for (int i = 0; i < 10; i++)
        {
            if (i < AVAILABLE_WARES_FOREACH[SceneManager.GetActiveScene().buildIndex])
            {
                //Antes de unlockear vemos si llegamos a la meta..
                if (stats.GetFictionalProfit() >= INCOME_MILESTONES[i])
                {
                    if (ShowingBanner)
                    {
                        SetMerchandiseUnlocked(merchandisesBanner[i]);
                    }
                    else
                    {
                        SetMerchandiseUnlocked(merchandises[i]);
                    }
                } else if (ShowingBanner) {
                    SetMerchandiseLocked(merchandisesBanner[i], i);
                } else {
                    SetMerchandiseLocked(merchandises[i], i);
                }
            }
            else if (ShowingBanner)
            {
                SetMerchandiseUnavailable(merchandisesBanner[i]);
            }
            else
            {
                SetMerchandiseUnavailable(merchandises[i]);
            }
        }

    }

    private IEnumerator ShowNotification(string message)
    {
        showAchNotification = true;
        console.GetComponentInChildren<Text>().text = message;
        yield return new WaitForSeconds(3);
        showAchNotification = false;
    }

    private IEnumerator ShowNotification(string message, float time)
    {
        showAchNotification = true;
        console.GetComponentInChildren<Text>().text = message;

        yield return new WaitForSeconds(time);
        showAchNotification = false;
    }


    private IEnumerator FadeInOut(GameObject g)
    {
        g.SetActive(true);
        yield return new WaitForSeconds( 2);
        g.SetActive(false);
    }

    private IEnumerator AutoTypeText(string message, int counter, Text targetText, float speed)
    {
        targetText.text += message[counter];
        counter++;
        yield return new WaitForSeconds(speed);
        // Types on only while the text is what it has typed so far, so a skip, a close or the
        // tutorial opened again ends this typing.
        if (counter < message.Length && targetText.text.Length == counter) StartCoroutine(AutoTypeText(message, counter, targetText, speed));
    }

    private IEnumerator CheckInternetConnection()
    {
        while (!Advertisement.isInitialized)
        {
            WWW www = new WWW("http://www.google.com");
            float start = Time.fixedTime;
            yield return www;
            if (www.error == null)
            {
                Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID"); 
                break;
            }
            else 
            {
                float elapsed = (Time.fixedTime - start);
                if (elapsed < 15) yield return new WaitForSeconds(15-elapsed);
            }
        }
        
    }

    public void AchievementsPanel()
    {
        if (activePanel != achievementsPanel)
        {
            if (activePanel == mapPanel)
            {
                if (ShowingBanner)
                {
                    foreach (GameObject panel in townPanelsBanner)
                    {
                        panel.SetActive(false);
                    }

                }
                else
                {
                    foreach (GameObject panel in townPanels)
                    {
                        panel.SetActive(false);
                    }
                }
            }

            achievementsPanel.SetActive(true);
            activePanel.SetActive(false);
            activePanel = achievementsPanel;

            if (activeButton != null) activeButton.GetComponent<Image>().color = Color.white;
            if (ShowingBanner)
            {
                activeButton = achievementsButtonBanner;
            }
            else
            {
                activeButton = achievementsButton;
            }

            activeButton.GetComponent<Image>().color = Color.black;

            dateText.gameObject.SetActive(false);
        }
        else
        {
            mapPanel.SetActive(true);
            activePanel.SetActive(false);
            activePanel = mapPanel;
            activeButton.GetComponent<Image>().color = Color.white;
            dateText.gameObject.SetActive(true);
        }
    }

    public void CaravanPanel()
    {
        if (activePanel != caravanPanel)
        {
            if (activePanel == mapPanel)
            {
                if (ShowingBanner)
                {
                    foreach (GameObject panel in townPanelsBanner)
                    {
                        panel.SetActive(false);
                    }

                }
                else
                {
                    foreach (GameObject panel in townPanels)
                    {
                        panel.SetActive(false);
                    }
                }
            }

            caravanPanel.SetActive(true);
            activePanel.SetActive(false);
            activePanel = caravanPanel;
            if (activeButton != null) activeButton.GetComponent<Image>().color = Color.white;
            if (ShowingBanner)
            {
                activeButton = caravanButtonBanner;
            }
            else
            {
                activeButton = caravanButton;
            }
            activeButton.GetComponent<Image>().color = Color.black;
            dateText.gameObject.SetActive(false);
        }
        else
        {
            mapPanel.SetActive(true);
            activePanel.SetActive(false);
            activePanel = mapPanel;
            activeButton.GetComponent<Image>().color = Color.white;
            dateText.gameObject.SetActive(true);
        }
    }

    public void MercenariesPanel()
    {
        if (activePanel != mercenariesPanel)
        {
            if (activePanel == mapPanel)
            {
                if (ShowingBanner)
                {
                    foreach (GameObject panel in townPanelsBanner)
                    {
                        panel.SetActive(false);
                    }

                }
                else
                {
                    foreach (GameObject panel in townPanels)
                    {
                        panel.SetActive(false);
                    }
                }
            }

            mercenariesPanel.SetActive(true);
            activePanel.SetActive(false);
            activePanel = mercenariesPanel;
            if (activeButton != null) activeButton.GetComponent<Image>().color = Color.white;
            if (ShowingBanner)
            {
                activeButton = mercenariesButtonBanner;
            }
            else
            {
                activeButton = mercenariesButton;
            }
            activeButton.GetComponent<Image>().color = Color.black;
            dateText.gameObject.SetActive(false);
        }
        else
        {
            mapPanel.SetActive(true);
            activePanel.SetActive(false);
            activePanel = mapPanel;
            activeButton.GetComponent<Image>().color = Color.white;
            dateText.gameObject.SetActive(true);
        }
    }

    public void MarketplacePanel()
    {
        foreach (var t in marketplacePanel.GetComponentsInChildren<Text>())
        {
            if (t.name == "ActualTownName")
            {
                t.text = actualTownToUser;
            }
        }

        if (activePanel != marketplacePanel)
        {
            if (activePanel == mapPanel)
            {
                if (ShowingBanner)
                {
                    foreach (GameObject panel in townPanelsBanner)
                    {
                        panel.SetActive(false);
                    }

                }
                else
                {
                    foreach (GameObject panel in townPanels)
                    {
                        panel.SetActive(false);
                    }
                }
            }

            if (ShowingBanner)
            {
                marketplacePanel.transform.FindChild("ScrollViewBanner").gameObject.SetActive(true);
                marketplacePanel.transform.FindChild("ScrollViewNoBanner").gameObject.SetActive(false);
            }
            else
            {
                marketplacePanel.transform.FindChild("ScrollViewNoBanner").gameObject.SetActive(true);
                marketplacePanel.transform.FindChild("ScrollViewBanner").gameObject.SetActive(false);
            }
            

            marketplacePanel.SetActive(true);
            activePanel.SetActive(false);
            activePanel = marketplacePanel;
            if (activeButton!= null) activeButton.GetComponent<Image>().color = Color.white;
            if (ShowingBanner)
            {
                activeButton = marketplaceButtonBanner; 
            }
            else
            {
                activeButton = marketplaceButton;
            }
            activeButton.GetComponent<Image>().color = Color.black; 
            dateText.gameObject.SetActive(false);
            SetMerchandisesStatus();
        }
        else
        {
            mapPanel.SetActive(true);
            activePanel.SetActive(false);
            activePanel = mapPanel;
            activeButton.GetComponent<Image>().color = Color.white;
            dateText.gameObject.SetActive(true);
        }
    }

    public void TavernPanel()
    {

        if (activePanel != tavernPanel)
        {
            if (activePanel == mapPanel)
            {
                if (ShowingBanner)
                {
                    foreach (GameObject panel in townPanelsBanner)
                    {
                        panel.SetActive(false);
                    }

                } else
                {
                    foreach (GameObject panel in townPanels)
                    {
                        panel.SetActive(false);
                    }
                }

            }

            tavernPanel.SetActive(true);
            activePanel.SetActive(false);
            activePanel = tavernPanel;

            if (activeButton != null) activeButton.GetComponent<Image>().color = Color.white;

            if (ShowingBanner)
            {
                activeButton = tavernButtonBanner;
            }
            else
            {
                activeButton = tavernButton;
            }
            activeButton.GetComponent<Image>().color = Color.black;

            dateText.gameObject.SetActive(false);

            if (activeTransportQuest != null)
            {
                if (actualTownToUser == activeTransportQuest.GetTargetTown() && ownedGoods[activeTransportQuest.GetPackageNumber()] > 0)
                {
                    tavernPanel.transform.FindChild("QTCompleted").gameObject.SetActive(true);
                    CallShowNotification(STRING_QUEST_COMPLETED, 2);
                }
            }

            if (activeSearchingQuest != null)
            {
                if (actualTownToUser == activeSearchingQuest.GetTargetTown() && !activeSearchingQuest.GetFound())
                {
                    tavernPanel.transform.FindChild("QSMilestone").gameObject.SetActive(true);
                    tavernPanel.transform.FindChild("QSMilestone").FindChild("Text").GetComponent<Text>().text = string.Format(STRING_TAVERN_SEARCHMILESTONE, activeSearchingQuest.GetOriginTown());
                    RefreshActiveQuests();
                }

                if (actualTownToUser == activeSearchingQuest.GetOriginTown() && activeSearchingQuest.GetFound())
                {

                    tavernPanel.transform.FindChild("QSCompleted").gameObject.SetActive(true);
                    CallShowNotification(STRING_QUEST_COMPLETED, 2);
                }
            }

        } else
        {
            mapPanel.SetActive(true);
            activePanel.SetActive(false);
            activePanel = mapPanel;
            activeButton.GetComponent<Image>().color = Color.white;
            dateText.gameObject.SetActive(true);
        }
    }
    
    public void MapTutorial() {
        if (mapPanel.transform.FindChild("TutorialPanel").gameObject.activeSelf || travelPanel.activeSelf) return; // no lo mostramos, ya está abierto
        mapPanel.transform.FindChild("TutorialPanel").GetComponentInChildren<Text>().text = string.Empty;
        mapPanel.transform.FindChild("TutorialPanel").gameObject.SetActive(true);
        tutorialCoroutine = AutoTypeText(STRING_TUTORIAL_MAP, 0, mapPanel.transform.FindChild("TutorialPanel").GetComponentInChildren<Text>(), 0.025f);
        StartCoroutine(tutorialCoroutine);
    }

    public void NextMapTutorial()
    {
        mapPanel.transform.FindChild("TutorialPanel").gameObject.SetActive(false);
        mapPanel.transform.FindChild("TutorialPanel2").FindChild("Text").GetComponent<Text>().text = string.Empty;
        mapPanel.transform.FindChild("TutorialPanel2").gameObject.SetActive(true);
        tutorialCoroutine = AutoTypeText(STRING_TUTORIAL_MAP2, 0, mapPanel.transform.FindChild("TutorialPanel2").FindChild("Text").GetComponent<Text>(), 0.0125f);
        StartCoroutine(tutorialCoroutine);
    }

    public void CloseMapTutorial() {
        PlayerPrefs.SetString("MapTutorial", "true");
        SkipTutorialTextAnimation();
        mapPanel.transform.FindChild("TutorialPanel2").gameObject.SetActive(false);
    }

    public void AchievementsTutorial() {
        if (achievementsPanel.transform.FindChild("TutorialPanel").gameObject.activeSelf) return; // no lo mostramos, ya está abierto
        achievementsPanel.transform.FindChild("TutorialPanel").GetComponentInChildren<Text>().text = string.Empty;
        achievementsPanel.transform.FindChild("TutorialPanel").gameObject.SetActive(true);
        tutorialCoroutine = AutoTypeText(STRING_TUTORIAL_ACHIEVEMENTS, 0, achievementsPanel.transform.FindChild("TutorialPanel").GetComponentInChildren<Text>(), 0.05f);
        StartCoroutine(tutorialCoroutine);
    }

    public void CloseAchievementsTutorial() {
        PlayerPrefs.SetString("AchievementsTutorial", "true");
        SkipTutorialTextAnimation();
        achievementsPanel.transform.FindChild("TutorialPanel").gameObject.SetActive(false);
    }

    public void CaravanTutorial() {
        if (caravanPanel.transform.FindChild("TutorialPanel").gameObject.activeSelf) return; // no lo mostramos, ya está abierto
        caravanPanel.transform.FindChild("TutorialPanel").GetComponentInChildren<Text>().text = string.Empty;
        caravanPanel.transform.FindChild("TutorialPanel").gameObject.SetActive(true);
        tutorialCoroutine = AutoTypeText(STRING_TUTORIAL_CARAVAN, 0, caravanPanel.transform.FindChild("TutorialPanel").GetComponentInChildren<Text>(), 0.025f);
        StartCoroutine(tutorialCoroutine);
    }

    public void CloseCaravanTutorial() {
        PlayerPrefs.SetString("CaravanTutorial", "true");
        SkipTutorialTextAnimation();
        caravanPanel.transform.FindChild("TutorialPanel").gameObject.SetActive(false);
    }

    public void MercenariesTutorial() {
        if (mercenariesPanel.transform.FindChild("TutorialPanel").gameObject.activeSelf) return; // no lo mostramos, ya está abierto
        mercenariesPanel.transform.FindChild("TutorialPanel").GetComponentInChildren<Text>().text = string.Empty;
        mercenariesPanel.transform.FindChild("TutorialPanel").gameObject.SetActive(true);
        tutorialCoroutine = AutoTypeText(STRING_TUTORIAL_MERCENARIES, 0, mercenariesPanel.transform.FindChild("TutorialPanel").GetComponentInChildren<Text>(), 0.025f);
        StartCoroutine(tutorialCoroutine);
    }

    public void CloseMercenariesTutorial() {
        PlayerPrefs.SetString("MercenariesTutorial", "true");
        SkipTutorialTextAnimation();
        mercenariesPanel.transform.FindChild("TutorialPanel").gameObject.SetActive(false);
    }

    public void MarketplaceTutorial() {
        if (marketplacePanel.transform.FindChild("TutorialPanel").gameObject.activeSelf) return; // no lo mostramos, ya está abierto
        marketplacePanel.transform.FindChild("TutorialPanel").GetComponentInChildren<Text>().text = string.Empty;
        marketplacePanel.transform.FindChild("TutorialPanel").gameObject.SetActive(true);
        tutorialCoroutine = AutoTypeText(STRING_TUTORIAL_MARKETPLACE, 0, marketplacePanel.transform.FindChild("TutorialPanel").GetComponentInChildren<Text>(), 0.025f);
        StartCoroutine(tutorialCoroutine);
    }

    public void CloseMarketplaceTutorial() {
        PlayerPrefs.SetString("MarketplaceTutorial", "true");
        SkipTutorialTextAnimation();
        marketplacePanel.transform.FindChild("TutorialPanel").gameObject.SetActive(false);
    }

    public void TavernTutorial() {
        if (tavernPanel.transform.FindChild("TutorialPanel").gameObject.activeSelf) return; // no lo mostramos, ya está abierto
        tavernPanel.transform.FindChild("TutorialPanel").GetComponentInChildren<Text>().text = string.Empty;
        tavernPanel.transform.FindChild("TutorialPanel").gameObject.SetActive(true);
        tutorialCoroutine = AutoTypeText(STRING_TUTORIAL_TAVERN, 0, tavernPanel.transform.FindChild("TutorialPanel").GetComponentInChildren<Text>(), 0.025f);
        StartCoroutine(tutorialCoroutine);
    }

    public void CloseTavernTutorial() {
        PlayerPrefs.SetString("TavernTutorial", "true");
        SkipTutorialTextAnimation();
        tavernPanel.transform.FindChild("TutorialPanel").gameObject.SetActive(false);
    }

    public void SkipTutorialTextAnimation() {
        StopCoroutine(tutorialCoroutine);
        switch (activePanel.name) {
            case ("MarketplacePanel"):
                marketplacePanel.transform.FindChild("TutorialPanel").GetComponentInChildren<Text>().text = STRING_TUTORIAL_MARKETPLACE;
                break;
            case ("CaravanPanel"):
                caravanPanel.transform.FindChild("TutorialPanel").GetComponentInChildren<Text>().text = STRING_TUTORIAL_CARAVAN;
                break;
            case ("MercenariesPanel"):
                mercenariesPanel.transform.FindChild("TutorialPanel").GetComponentInChildren<Text>().text = STRING_TUTORIAL_MERCENARIES;
                break;
            case ("TavernPanel"):
                tavernPanel.transform.FindChild("TutorialPanel").GetComponentInChildren<Text>().text = STRING_TUTORIAL_TAVERN;
                break;
            case ("AchievementsPanel"):
                achievementsPanel.transform.FindChild("TutorialPanel").GetComponentInChildren<Text>().text = STRING_TUTORIAL_ACHIEVEMENTS;
                break;
            case ("MapPanel"):
                if (mapPanel.transform.FindChild("TutorialPanel").gameObject.activeSelf) {
                    mapPanel.transform.FindChild("TutorialPanel").GetComponentInChildren<Text>().text = STRING_TUTORIAL_MAP;
                } else if (mapPanel.transform.FindChild("TutorialPanel2").gameObject.activeSelf)
                {
                    mapPanel.transform.FindChild("TutorialPanel2").GetComponentInChildren<Text>().text = STRING_TUTORIAL_MAP2;
                }
                break;
        }
    }

    #region IAP BOOSTERS BUTTONS

    // BOOSTERS

    public void IAP_Buy100ChanceToFlee()
    {
        if (PlayerPrefs.HasKey("ProductBoughtChanceToFlee100"))
        {
            CallShowNotification(STRING_IAP_ALREADYBOUGHT);
        }
        else
        {
            PurchaseManager.Instance.Buy100ChanceToFlee();
        }

    }
    
    // PRODUCTO ADQUIRIDO: Se guarda que no lo puede comprar mas (prefs ya que necesita ser persistente tras
    // cerrar la app..)
    public void IAP_Buy100ChanceToFlee_Answer()
    {
            PlayerPrefs.SetString("ProductBoughtChanceToFlee100", "true"); // Comprado!

        SetPartyChanceToFlee(); // Aktualizamos el chance to flee de la party
        RefreshEnchantedItemsPresentation(); // Ponemos que ya no está disponible o no.

        SwitchThankYouScreen();
    }

    public void IAP_BuyMercenariesBooster50()
    {
        if (PlayerPrefs.HasKey("ProductBoughtMercenariesBooster50"))
        {
            CallShowNotification(STRING_IAP_ALREADYBOUGHT);
        }
        else
        {
            PurchaseManager.Instance.BuyMercenariesBooster50();
        }
    }

    public void IAP_BuyMercenariesBooster50_Answer()
    {
        PlayerPrefs.SetString("ProductBoughtMercenariesBooster50", "true"); // Comprado!
        RefreshMercenaries();
        RefreshEnchantedItemsPresentation();
        SwitchThankYouScreen();
    }

    public void IAP_BuyChanceToFindNormalBooster()
    {
        if (PlayerPrefs.HasKey("ProductBoughtChanceToFindNormalItem"))
        {
            CallShowNotification(STRING_IAP_ALREADYBOUGHT);
        }
        else
        {
            PurchaseManager.Instance.BuyChanceToFindNormalBooster();
        }
    }

    public void IAP_BuyChanceToFindNormalBooster_Answer()
    {
        PlayerPrefs.SetString("ProductBoughtChanceToFindNormalItem", "true"); // Comprado!
        RefreshEnchantedItemsPresentation();
        SwitchThankYouScreen();
    }


    public void IAP_BuyDoubleIncome()
    {
        if (PlayerPrefs.HasKey("ProductBoughtDoubleIncome"))
        {
            CallShowNotification(STRING_IAP_ALREADYBOUGHT);
        }
        else
        {
            PurchaseManager.Instance.BuyDoubleIncome();
        }
    }

    public void IAP_BuyDoubleIncome_Answer()
    {
        PlayerPrefs.SetString("ProductBoughtDoubleIncome", "true"); // Comprado!
        RefreshEnchantedItemsPresentation();
        SwitchThankYouScreen();
    }


    public void IAP_BuyCaravanSpeedBooster()
    {
        if (PlayerPrefs.HasKey("ProductBoughtCaravanSpeedBooster"))
        {
            CallShowNotification(STRING_IAP_ALREADYBOUGHT);
        } else
        {
            PurchaseManager.Instance.BuyCaravanSpeedBooster();
        }
    }

    // PRODUCTO ADQUIRIDO: Se guarda que no lo puede comprar mas (prefs ya que necesita ser persistente tras
    // cerrar la app..)
    public void IAP_BuyCaravanSpeedBooster_Answer()
    {
        PlayerPrefs.SetString("ProductBoughtCaravanSpeedBooster", "true"); // Comprado!

        SetTravelSpeed(); // Aktualizamos el speed de la party
        RefreshEnchantedItemsPresentation(); // Ponemos que ya no está disponible o no.

        SwitchThankYouScreen();
    }

    #endregion

    #region TIERS DE ORO BUTTONS

    public void IAP_BuyGoldTier1()
    {
        PurchaseManager.Instance.BuyGoldTier1();
    }

    public void IAP_BuyGoldTier1_Answer()
    {
        AddGold(GoldTiers.Tier1);
        SwitchThankYouScreen();
    }

    public void IAP_BuyGoldTier2()
    {
        PurchaseManager.Instance.BuyGoldTier2();
    }

    public void IAP_BuyGoldTier2_Answer()
    {
        AddGold(GoldTiers.Tier2);
        SwitchThankYouScreen();
    }

    public void IAP_BuyGoldTier3()
    {
        PurchaseManager.Instance.BuyGoldTier3();
    }

    public void IAP_BuyGoldTier3_Answer()
    {
        AddGold(GoldTiers.Tier3);
        SwitchThankYouScreen();
    }

    public void IAP_BuyGoldTier4()
    {
        PurchaseManager.Instance.BuyGoldTier4();
    }

    public void IAP_BuyGoldTier4_Answer()
    {
        AddGold(GoldTiers.Tier4);
        SwitchThankYouScreen();
    }

    #endregion

    #region OTHER IAP BUTTONS
    
    public void IAP_RemoveBanner_Answer()
    {
        AdMobBanner.instance.HideBanner();
        PlayerPrefs.SetString("ProductBoughtRemoveBanner", "true");
        ShowingBanner = false;
        TurnBannerUIOnOff();
    }


    #endregion

}

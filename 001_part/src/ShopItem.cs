/*
 * Drives one shop entry. Init reads its name, price and owned flag from PlayerPrefs keys shaped
 * "prefix_type_number". Buy spends the "money" balance and stores ownership under the same key
 * scheme. UpdateItem shows or hides the lock and nemObject overlays depending on whether the
 * balance covers the price. Selection is handed to MarketController by itemNumber.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
    public Image image;
    public Text itemName;
    public Text itemValue;
    public Button buyButton;
    public GameObject soldButton;
    public Image coinImage;
    public Image lockImage;
    public GameObject selection;
    public Text selectText;
    public GameObject nemObject;

    public Image accelBar;
    public Image frictBar;
    public Image turnBar;

    public bool isSold;
    public int value;
    public string ident;
    public int itemNumber;
    public string itemType;
    public void Init(string type, int number)
    {
        itemNumber = number;
        itemType = type;
        ident = PlayerPrefs.GetString("itemName_" + type + "_" + number);
        value = PlayerPrefs.GetInt("value_" + type + "_" + number);
        itemValue.text = value.ToString();
        itemName.text = ident;

        // A stored 1 marks the item as owned, and a missing key defaults to 0, meaning not owned.
        if (PlayerPrefs.GetInt("item_" + type + "_" + number, 0) == 1)
        {
            lockImage.gameObject.SetActive(false);
            soldButton.SetActive(true);
            buyButton.gameObject.SetActive(false);
            itemValue.gameObject.SetActive(false);
            isSold = true;
        }

        UpdateItem();
    }

    public void Buy()
    {
        // The LANRIDORFlurry event and GBNHZshow call run before the money check, so they happen
        // even when the purchase fails or the item is already sold.
        if(MarketController.Instance.currentPage == "human")
        {
            LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Item", itemName.text);
            GBNHZshow.Instance.Show("buyitem");
        }
        else
        {
            LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Location", itemName.text);
            GBNHZshow.Instance.Show("buyloc");
        }

        int money = PlayerPrefs.GetInt("money");
        // The purchase goes through only if the balance covers the price and the item isn't owned.
        // For example, money 120 and value 100 leave 20 saved.
        if (money >= value && !isSold)
        {
            money -= value;
            PlayerPrefs.SetInt("money", money);
            PlayerPrefs.SetInt("item_" + itemType + "_" + itemNumber, 1);
            isSold = true;
            soldButton.SetActive(true);
            // All items are refreshed after a purchase, because a lower balance can change other
            // items' lock state.
            GameController.Instance.marketController.UpdateItems();
        }
    }

    public void UpdateItem()
    {
        if (isSold)
        {
            buyButton.gameObject.SetActive(false);
            lockImage.gameObject.SetActive(false);
            nemObject.SetActive(false);
        }
        else
        {
            // Overlays show while the balance is below the price. For example, money 50 against
            // value 100 shows both.
            lockImage.gameObject.SetActive(PlayerPrefs.GetInt("money") < value);
            nemObject.SetActive(PlayerPrefs.GetInt("money") < value);
        }
    }

    public void Select(bool selected)
    {
        selection.SetActive(selected);
        if (selected)
        {
            selectText.text = "Selected";
        }
        else
        {
            selectText.text = "Select";
        }
    }

    public void SelectYourself()
    {
        MarketController.Instance.SelectItem(itemNumber);
    }

}

/*
 * Drives the two-page shop, "human" then "location", using the catalog that GameController seeds
 * in PlayerPrefs. ChangePage builds one ShopItem per saved entry in a horizontal strip. Left and
 * Right scroll that strip by one item width, and UpdateItems refreshes every item and the button
 * states. Forward buys the shown item when the balance covers it; once the item is owned, it saves
 * that item as current and moves to the location page or the game menu. Back reverses that path.
 * currentSelection is the item on screen, and currentItem is the one saved as chosen.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MarketController : MonoBehaviour
{
    private static MarketController _instance;

    public static MarketController Instance
    {
        get
        {
            // If no instance exists in the scene, creates an "ItemsHolder" object carrying a new
            // one.
            if(_instance == null)
            {
                _instance = FindObjectOfType<MarketController>();
                if(_instance == null)
                {
                    GameObject go = new GameObject("ItemsHolder");
                    _instance = go.AddComponent<MarketController>();
                }
            }

            return _instance;
        }
    }

    [Header("setup")]
    public string currentPage;
    public Object shopItem;
    public GameObject content;
    public Text moneyMarketValue;
    public Text nextPageText;

    public GameObject rightButton;
    public GameObject leftButton;

    public Sprite[] humanSprites;
    public Sprite[] locationSprites;

    [Header("info")]
    public List<ShopItem> shopItems;
    public int currentSelection;
    public int currentItem;

    int numberOfItems;
    float itemWidth;

    /// <summary>
    /// The shop starts on the human page each time it is enabled.
    /// </summary>
    private void OnEnable()
    {
        ChangePage("human");
    }

    public void Right()
    {
        // Moving right slides the content left by one item width. With a width of 300, two presses
        // from the start leave it at -600.
        if (currentSelection < shopItems.Count - 1)
        {
            currentSelection++;
            RectTransform t = content.GetComponent<RectTransform>();
            t.localPosition = t.localPosition - new Vector3(itemWidth, 0, 0);
            leftButton.SetActive(true);
            rightButton.SetActive(true);
        }

        UpdateItems();
    }

    public void Left()
    {
        if (currentSelection > 0)
        {
            currentSelection--;
            RectTransform t = content.GetComponent<RectTransform>();
            t.localPosition = t.localPosition + new Vector3(itemWidth, 0, 0);
        }

        UpdateItems();
    }

    public void UpdateItems()
    {
        moneyMarketValue.text = PlayerPrefs.GetInt("money").ToString();
        if (shopItems != null)
        {
            for (int i = 0; i < shopItems.Count; i++)
            {
                shopItems[i].Init(currentPage, i);
            }
        }

        // With a single item the first branch applies, because index 0 is also the last index.
        if (currentSelection == shopItems.Count - 1)
        {
            leftButton.SetActive(true);
            rightButton.SetActive(false);
        }
        else if (currentSelection == 0)
        {
            leftButton.SetActive(false);
            rightButton.SetActive(true);
        }
        else
        {
            leftButton.SetActive(true);
            rightButton.SetActive(true);
        }

        // The action label depends on whether the item is owned and on whether the saved balance
        // covers its value.
        if (!shopItems[currentSelection].isSold)
        {
            if (shopItems[currentSelection].value <= PlayerPrefs.GetInt("money"))
            {
                nextPageText.text = "Buy";
            }
            else
            {
                nextPageText.text = "Not enouht money";
            }
        }
        else
        {
            if(currentPage == "human")
            {
                nextPageText.text = "Next";
            }
            else
            {
                nextPageText.text = "Start";
            }
        }
    }

    public void Back()
    {
        if (currentPage == "human")
        {
            GameController.Instance.OpenStartMenu();
        }

        else if (currentPage == "location")
        {
            ChangePage("human");
        }
    }

    public void Forward()
    {
        // Buying does not advance the page. The next press, once the item reports sold, selects it
        // and moves on.
        if (!shopItems[currentSelection].isSold)
        {
            if (shopItems[currentSelection].value <= PlayerPrefs.GetInt("money"))
            {
                shopItems[currentSelection].Buy();
            }
        }

        else
        {
            SelectItem(currentSelection);

            if (currentPage == "human")
            {
                ChangePage("location");
            }

            else if (currentPage == "location")
            {
                GameController.Instance.OpenGameMenu();
            }
        }
    }

    public void ChangePage(string page)
    {
        currentPage = page;
        // Reads "currenthuman" or "currentlocation", the same keys GameController uses to spawn
        // the character and the level.
        currentItem = PlayerPrefs.GetInt("current" + currentPage);
        currentSelection = 0;

        // numberOfItems still holds the previous page's count here, so the old items are destroyed
        // before the list is replaced.
        if (numberOfItems > 0)
        {
            for (int i = 0; i < shopItems.Count; i++)
            {
                Destroy(shopItems[i].gameObject);
            }
        }

        numberOfItems = PlayerPrefs.GetInt("numberOf" + currentPage, 0);
        shopItems = new List<ShopItem>();

        Sprite[] s;

        if (currentPage == "human")
            s = humanSprites;
        else
            s = locationSprites;

        for (int i = 0; i < numberOfItems; i++)
        {
            GameObject m = Instantiate(shopItem, Vector3.zero, Quaternion.identity) as GameObject;
            m.transform.SetParent(content.transform);
            // Items beyond the sprite array keep the prefab's image.
            if(i < s.Length)
            {
                m.GetComponent<ShopItem>().image.sprite = s[i];
            }

            // Scale is reset after the item is reparented into the UI content.
            m.transform.localScale = new Vector2(1.0f, 1.0f);
            // Width is read from each item and the last one wins, so all items are treated as the
            // same width.
            itemWidth = m.GetComponent<RectTransform>().sizeDelta.x;
            
            m.transform.localPosition = new Vector2(itemWidth * i, 0);

            m.GetComponent<ShopItem>().Init(currentPage, i);

            shopItems.Add(m.GetComponent<ShopItem>());
        }

        // The saved index must be below this page's item count.
        shopItems[currentItem].Select(true);

        // currentSelection is 0 here, so the strip returns to its start.
        content.GetComponent<RectTransform>().localPosition = new Vector3(itemWidth * currentSelection, 0, 0);

        UpdateItems();
    }

    public void SelectItem(int selection)
    {
        // Only owned items can become the current choice, and the choice is saved immediately.
        if (shopItems[selection].isSold)
        {
            shopItems[currentItem].Select(false);
            currentItem = selection;
            shopItems[currentItem].Select(true);

            PlayerPrefs.SetInt("current" + currentPage, currentItem);
        }
    }
}

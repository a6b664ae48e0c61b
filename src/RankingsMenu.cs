/*
 * Shows a scrollable leaderboard that is fetched over the socket connection and rebuilt from
 * scratch on each response. initListeners hooks the getRankingsResponse listener, hides the bottom
 * bar and clears the list, and onAppearCompleted then requests the worldwide list. The world and
 * friends buttons and the sort tabs each clear the list and emit a new getRankings request
 * carrying the current orderBy. onGetRankingsResponse lays the returned entries out as fixed
 * 60-unit rows. isWorldWide and orderBy are the shared state that decide which request is sent.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RankingsMenu : MenuBase
{
    public RankingsItem rankingsItemPrefab;
    public RectTransform container;

    public RectTransform btWorldWide;
    public RectTransform btFriendList;

    public RectTransform indicatorRank;

    /// <summary>
    /// True while the worldwide list is the active one. Both click handlers return early when their
    /// list is already active, so tapping the current tab does nothing.
    /// </summary>
    private bool isWorldWide = true;
    private float tweenDuration = 0.3f;

    /// <summary>
    /// Sort key sent with every request; onSortClicked sets it to rank, xp or chips.
    /// </summary>
    public string orderBy = "xp";

    public override void initListeners()
    {
        // Registered here so that responses to every getRankings request this menu emits are
        // routed to onGetRankingsResponse.
        SocketIOManager.instance.addMessageListener("getRankingsResponse", this.gameObject, "onGetRankingsResponse");

        BottomBar.instance.showPanels(false);

        prepareGetRank();
    }

    public override void onAppearCompleted()
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);

        json.AddField("token", Common.userToken);
        json.AddField("orderBy", orderBy);
        json.AddField("listType", "all");

        SocketIOManager.instance.emit("getRankings", json);
    }

    /// <summary>
    /// Empties the list before a new request and turns scrolling off until onGetRankingsResponse
    /// turns it back on.
    /// </summary>
    private void prepareGetRank()
    {
        for (int i = 0; i < container.childCount; i++)
        {
            Destroy(container.GetChild(i).gameObject);
        }
        // Destroy only takes effect at the end of the frame, so the children are also detached.
        // This makes the container empty at once for the rows added by the next response.
        container.DetachChildren();
        container.parent.GetComponent<ScrollRect>().enabled = false;
    }

    public void onGetRankingsResponse(JSONObject _json)
    {
        // Content height is 60 per entry so the ScrollRect can reach every row; for example, 10
        // entries give a height of 600. Resetting the position scrolls back to the top.
        container.sizeDelta = new Vector2(0f, _json.list.Count * 60);
        container.anchoredPosition = new Vector2(0f, 0f);

        for (int i = 0; i < _json.list.Count; i++)
        {
            RankingsItem ranksItem = Instantiate(rankingsItemPrefab);
            // The shown position is the list index plus one, while the server's rank field is
            // passed separately. Numeric fields arrive as JSON numbers and are rounded to int.
            ranksItem.init(i + 1, _json.list[i].GetField("gamename").str, Mathf.RoundToInt(_json.list[i].GetField("rank").n), Mathf.RoundToInt(_json.list[i].GetField("xp").n), Mathf.RoundToInt(_json.list[i].GetField("chips").n));
            ranksItem.transform.SetParent(container);
            // Rows stack downward: entry i sits at y = -60·i, so the third entry (i = 2) sits at
            // -120.
            ranksItem.rect.anchoredPosition = new Vector2(0f, -i * 60);
            ranksItem.rect.sizeDelta = new Vector2(0f, 60f);
            ranksItem.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        container.parent.GetComponent<ScrollRect>().enabled = true;

        // Hides the loading indicator that the world and friends handlers show before they send a
        // request.
        ActivityIndicator.instance().disappear();
    }

    public void onWorldWideClick()
    {
        if (isWorldWide)
            return;

        isWorldWide = true;

        ActivityIndicator.instance().show();

        // The active button grows to full size and the other shrinks to 0.8, and their label
        // colours swap.
        btWorldWide.DOScale(1f, tweenDuration).SetEase(Ease.OutBack);
        btFriendList.DOScale(0.8f, tweenDuration).SetEase(Ease.InBack);

        btWorldWide.GetChild(0).GetComponent<Text>().DOColor(new Color(0f, 0f, 0f, 0.6f), tweenDuration);
        btFriendList.GetChild(0).GetComponent<Text>().DOColor(new Color(1f, 0.796f, 0.024f, 1f), tweenDuration);

        prepareGetRank();

        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);

        json.AddField("token", Common.userToken);
        json.AddField("orderBy", orderBy);
        json.AddField("listType", "all");

        SocketIOManager.instance.emit("getRankings", json);
    }

    public void onFriendListClick()
    {
        if (!isWorldWide)
            return;

        isWorldWide = false;

        ActivityIndicator.instance().show();

        btWorldWide.DOScale(0.8f, tweenDuration).SetEase(Ease.InBack);
        btFriendList.DOScale(1f, tweenDuration).SetEase(Ease.OutBack);

        btWorldWide.GetChild(0).GetComponent<Text>().DOColor(new Color(1f, 0.796f, 0.024f, 1f), tweenDuration);
        btFriendList.GetChild(0).GetComponent<Text>().DOColor(new Color(0f, 0f, 0f, 0.6f), tweenDuration);

        prepareGetRank();

        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);

        json.AddField("token", Common.userToken);
        json.AddField("listType", "friends");
        json.AddField("orderBy", orderBy);
        // The friends list also sends the player's Facebook friend IDs so the server can limit the
        // rankings to them.
        json.AddField("fbFriendIds", FBUtils.instance.friends.getIdListAsJson());
        Debug.Log("fbFriendIds: " + FBUtils.instance.friends.getIdListAsJson());

        SocketIOManager.instance.emit("getRankings", json);
    }

    public void onSortClicked(int _tabId)
    {
        if (_tabId == 0)
        {
            orderBy = "rank";
            // Moves the tab indicator under the chosen column. An unknown tab id keeps the old
            // sort key but still reloads the list.
            indicatorRank.DOAnchorPos(new Vector2(-400, -20), 0.2f);
        }
        else if (_tabId == 1)
        {
            orderBy = "xp";
            indicatorRank.DOAnchorPos(new Vector2(-210, -20), 0.2f);
        }
        else if (_tabId == 2)
        {
            orderBy = "chips";
            indicatorRank.DOAnchorPos(new Vector2(-20, -20), 0.2f);
        }

        // The flag is flipped on purpose so that the matching click handler passes its
        // early-return guard. That handler then reloads the list that is already active, now
        // sorted by the new orderBy.
        if (isWorldWide)
        {
            isWorldWide = false;
            onWorldWideClick();
        }
        else
        {
            isWorldWide = true;
            onFriendListClick();
        }
    }

    public void onBackClicked()
    {
        // Restores the bottom bar hidden in initListeners, then clears the rows the same way
        // prepareGetRank does before going back to the previous menu.
        BottomBar.instance.showPanels(true);

        for (int i = 0; i < container.childCount; i++)
        {
            Destroy(container.GetChild(i).gameObject);
        }
        container.DetachChildren();

        MenuChanger.instance.backToLastMenu();
    }
}

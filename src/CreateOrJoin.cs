/*
 * Routes the player from this menu to table creation, table joining, or back to the start or login
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CreateOrJoin : MenuBase
{
    #region i_must_use_this

    //////////////////////////////////////////////////////////////////////////////////////////////////////
    public override void initListeners()
    {

    }
    //////////////////////////////////////////////////////////////////////////////////////////////////////
    #endregion




    public void onCreateGameClicked()
    {
        MenuChanger.instance.change("CreateTable");
    }
    public void onJoinGameClicked()
    {
        MenuChanger.instance.change("JoinTable");
    }

    public void onBackClicked()
    {
        // Back leads to StartMenu for a logged-in user and to LoginMenu otherwise.
        if (Common.userLoggedIn)
        {
            MenuChanger.instance.change("StartMenu");
        }
        else
        {
            MenuChanger.instance.change("LoginMenu");
        }
    }
}

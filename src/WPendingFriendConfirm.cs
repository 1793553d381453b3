/*
 * Window component with no members or behaviour.
 */
using UnityEngine;
using TMPro;
using PlayFab;
using PlayFab.ClientModels;
using Facebook.Unity;

public class WPendingFriendConfirm : MonoBehaviour 
{
}

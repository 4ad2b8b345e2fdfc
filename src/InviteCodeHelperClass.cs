/*
 * Serializable holder for a single invite code string.
 */
using UnityEngine;

[System.Serializable]
public class InviteCodeHelperClass {

    public string inviteCode;

}

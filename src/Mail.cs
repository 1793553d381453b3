using System;
using System.Collections.Generic;

/// <summary>
/// One message of the player's inbox (MailManager): news of the game, or a gift, help, treat or referral reward from
/// another player.
/// </summary>
public class Mail
{
    public string title;
    public string senderName;
    /// <summary>The sender's Facebook id.</summary>
    public string senderId;
    /// <summary>When it was sent; DateTime.MinValue when unknown.</summary>
    public DateTime time;
    public bool read;
    public MailType type;
    /// <summary>What it brings, as "N name" entries.</summary>
    public List<string> items = new List<string>();
}

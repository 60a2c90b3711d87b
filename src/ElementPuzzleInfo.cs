/*
 * Fills one Workshop result card from a SteamUGCDetails_t: the item title, its metadata string, a
 * star rating, the vote count, the owner's persona name and the creation date.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class ElementPuzzleInfo : MonoBehaviour
{
    public Text labelSize;
    public Text labelTheme;
    public Text labelTitle;
    public PuzzleRating rating;
    public Text labelVotes;
    public Text labelAuthor;
    public Text labelDate;

    public void Start()
    {

    }

    public void Init(SteamUGCDetails_t details, string metaData)
    {
        labelTheme.text = details.m_rgchTitle;
        labelTitle.text = metaData;

        // With fewer than 25 votes in total, the score is shown as zero stars.
        if (details.m_unVotesUp + details.m_unVotesDown < 25)
        {
            rating.Set(0);
        }
        else
        {
            rating.Set(details.m_flScore);
        }

        labelVotes.text = "(" + (details.m_unVotesUp + details.m_unVotesDown) + " votes)";
        labelAuthor.text = SteamFriends.GetFriendPersonaName(new CSteamID(details.m_ulSteamIDOwner));

        // m_rtimeCreated counts seconds from the Unix epoch, so it is added to that epoch in UTC;
        // for example, 86400 lands one day later.
        System.DateTime minDate = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        System.DateTime date = minDate.AddSeconds(details.m_rtimeCreated);
        // Formats the date as the day, the short month name and the four-digit year.
        labelDate.text = string.Format("{0:d MMM yyyy}", date);
    }
}

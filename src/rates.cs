using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Progress of every stage, kept in the "Rates" pref as the "numero/activation/rate/" records that
/// etape.save_etape writes, and the stage being played.
/// </summary>
public static class rates
{
    public static int currentParcours;
    public static int currentEtape;

    private static List<etape> _ratesList;

    /// <summary>
    /// Read back from "Rates" on first use; with nothing saved, every stage of the five routes with
    /// the first of each open and no stars.
    /// </summary>
    public static List<etape> ratesList
    {
        get
        {
            if (_ratesList == null)
            {
                _ratesList = new List<etape>();
                string[] data = PlayerPrefs.GetString("Rates").Split(new char[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i + 2 < data.Length; i += 3)
                {
                    _ratesList.Add(new etape(data[i], data[i + 1], data[i + 2]));
                }
                if (_ratesList.Count == 0)
                {
                    int[] stageCounts = { 9, 10, 5, 5, 5 };
                    for (int parcours = 1; parcours <= stageCounts.Length; parcours++)
                    {
                        for (int stage = 1; stage <= stageCounts[parcours - 1]; stage++)
                        {
                            _ratesList.Add(new etape(parcours * 100 + stage, stage == 1, 0));
                        }
                    }
                    SaveEtapes();
                }
            }
            return _ratesList;
        }
    }

    /// <summary>
    /// The stage with that number (route * 100 + stage), or null.
    /// </summary>
    public static etape GetEtapeByName(int numero)
    {
        return ratesList.Find(e => e.numero == numero);
    }

    /// <summary>
    /// save_etape appends, so the pref is cleared before the whole list is written again.
    /// </summary>
    public static void SaveEtapes()
    {
        PlayerPrefs.SetString("Rates", string.Empty);
        foreach (etape e in ratesList)
        {
            e.save_etape();
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The current stage's scene name, e.g. "Etape_2_3".
    /// </summary>
    public static string ConcatParcoursEtapes()
    {
        return "Etape_" + currentParcours + "_" + currentEtape;
    }
}

/*
 * Holds one stage's number, active flag and rating, and appends them to the "Rates" PlayerPrefs
 * string as three slash-terminated fields.
 */
using UnityEngine;

public class etape
{
    public int numero;
    public bool activation;
    public int rate;

    public etape(string num, string activ, string note)
    {
        numero = System.Convert.ToInt32(num);
        activation = System.Convert.ToBoolean(activ);
        rate = System.Convert.ToInt32(note);

    }

    public etape(int num, bool activ, int note)
    {
        numero = num;
        activation = activ;
        rate = note;

    }

	public void save_etape () {
        
        string save = string.Empty;
        save += numero.ToString() + "/";
        save += activation.ToString() + "/";
        save += rate.ToString() + "/";
        // Appends rather than replaces; stage 2, active, rating 3 adds "2/True/3/".
        PlayerPrefs.SetString("Rates", PlayerPrefs.GetString("Rates") + save);

    }
}

/*
 * Sets a level button's look once, when it starts, from the saved rating list. It builds the
 * level's number from its ButtonId, finds the matching entry in rates.ratesList, and then shows
 * either a locked look or an unlocked look with filled and empty stars chosen by the entry's rate.
 * Nothing runs after Start, so the button does not follow later changes to the list.
 */
using UnityEngine;

public class buttonState : MonoBehaviour
{

    public GameObject BackgroundActivate;
    public GameObject BackgroundDeactivate;
	public GameObject Locker;
	public GameObject Star1;
	public GameObject Star2;
	public GameObject Star3;
	public GameObject Star1Empty;
	public GameObject Star2Empty;
	public GameObject Star3Empty;
	public GameObject Label;
	public GameObject LabelDesactivate;

    void Start()
    {
		int numrates = 0;
		// The key packs course and level into one number: course 2, level 5 gives 2*100+5 = 205.
		// The packing stays unique only while level ids are below 100.
		int numero = (gameObject.GetComponent<ButtonId> ()._parcoursId*100)+gameObject.GetComponent<ButtonId> ()._levelId;
		// Linear search for the first entry with that number. If no entry matches, numrates stays
		// 0 and the first entry's state is used.
		for (int i = 0; i < rates.ratesList.Count; i++) 
		{
			if(rates.ratesList[i].numero == numero)
			{
				numrates = i;
				Debug.Log("etape "+numero+ " is loaded on ratesList element number "+i);
				break;
			}
		}
		// Locked look: turning off the collider keeps the button from being hit, the alternate
		// label, background and lock are shown, and all six star sprites are hidden.
		if(rates.ratesList[numrates].activation == false)//Si le niveau est désactivé
		{
			GetComponent<BoxCollider>().enabled = false;
			Label.SetActive(false);
			LabelDesactivate.SetActive(true);
			BackgroundActivate.GetComponent<UISlicedSprite>().enabled = false;
			BackgroundDeactivate.GetComponent<UISlicedSprite>().enabled = true;
			Locker.GetComponent<UISprite>().enabled = true;
			Star1.GetComponent<UISprite>().enabled = false;
			Star2.GetComponent<UISprite>().enabled = false;
			Star3.GetComponent<UISprite>().enabled = false;
			Star1Empty.GetComponent<UISprite>().enabled = false;
			Star2Empty.GetComponent<UISprite>().enabled = false;
			Star3Empty.GetComponent<UISprite>().enabled = false;
		}
		else 
		{
			GetComponent<BoxCollider>().enabled = true;
			Label.SetActive(true);
			LabelDesactivate.SetActive(false);
			BackgroundActivate.GetComponent<UISlicedSprite>().enabled = true;
			BackgroundDeactivate.GetComponent<UISlicedSprite>().enabled = false;
			Locker.GetComponent<UISprite>().enabled = false;
			int rate = rates.ratesList[numrates].rate;
			// Each filled star sprite pairs with an empty one, so exactly one of each pair shows.
			// Rate 2, for example, shows stars 1 and 2 filled and star 3 empty. A rate outside 0
			// to 3 matches no case and leaves the stars as the scene set them.
			switch(rate.ToString()) 
			{
				case "0":
					Star1.GetComponent<UISprite>().enabled = false;
					Star2.GetComponent<UISprite>().enabled = false;
					Star3.GetComponent<UISprite>().enabled = false;
					Star1Empty.GetComponent<UISprite>().enabled = true;
					Star2Empty.GetComponent<UISprite>().enabled = true;
					Star3Empty.GetComponent<UISprite>().enabled = true;
					break;
				case "1":
					Star1.GetComponent<UISprite>().enabled = true;
					Star2.GetComponent<UISprite>().enabled = false;
					Star3.GetComponent<UISprite>().enabled = false;
					Star1Empty.GetComponent<UISprite>().enabled = false;
					Star2Empty.GetComponent<UISprite>().enabled = true;
					Star3Empty.GetComponent<UISprite>().enabled = true;
					break;
				case "2":
					Star1.GetComponent<UISprite>().enabled = true;
					Star2.GetComponent<UISprite>().enabled = true;
					Star3.GetComponent<UISprite>().enabled = false;
					Star1Empty.GetComponent<UISprite>().enabled = false;
					Star2Empty.GetComponent<UISprite>().enabled = false;
					Star3Empty.GetComponent<UISprite>().enabled = true;
					break;
				case "3":
					Star1.GetComponent<UISprite>().enabled = true;
					Star2.GetComponent<UISprite>().enabled = true;
					Star3.GetComponent<UISprite>().enabled = true;
					Star1Empty.GetComponent<UISprite>().enabled = false;
					Star2Empty.GetComponent<UISprite>().enabled = false;
					Star3Empty.GetComponent<UISprite>().enabled = false;
					break;
			}
		}
	}
}

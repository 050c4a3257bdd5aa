using UnityEngine;

public class BackGroundSlider : MonoBehaviour {

    public GameObject[] Backgrounds;
    public GameObject[] Titles;
    public float duration;
    public float intervalle;

   
    private bool _hasToChange = true;
    private float _chrono;
    private float _percentOut;
    private float _percentIn;
    public int _currentBackGround = -1;
    private TweenColor _tween;
    private TweenColor _tweenTitle;
    private int cptFadeOut;
    private int cptFadeIn;

    void Start()
    {
        // At -1, or the marker -2, no picture is shown yet: the chrono starts full so the first
        // one comes at once.
        if (_currentBackGround >= 0)
        {
            _chrono += Time.deltaTime;
        }
        else//sinon on changera l'image de fond au premier passage dans "update"
        {
            _currentBackGround = -1;
            _chrono += intervalle;
        }           
    }
	// Update is called once per frame
	void Update () 
    {       
            if (_chrono > intervalle)
            {
                _chrono = 0;
                // Stops the chrono until both fade-ins finish, so the interval counts from
                // when the new picture is fully shown.
                _hasToChange = false;
                // At -1 no picture is shown yet, so there is nothing to fade out.
                if (_currentBackGround != -1) //pas la premiere image
                {
                    _tween = Backgrounds[_currentBackGround].GetComponent<TweenColor>();
                    _tween.callWhenFinished = "OnFadeOut";
                    _tween.duration = duration;
                    _tween.Play(true);

                    _tweenTitle = Titles[_currentBackGround].GetComponent<TweenColor>();
                    _tweenTitle.callWhenFinished = "OnFadeOut";
                    _tweenTitle.duration = duration;
                    _tweenTitle.Play(true);
                }
                else//Pour eviter d'attendre pour le premier changement d'image au premier passage on force le changement d'état pour qu'il affiche directement l'image
                {
                    // Two calls stand in for the background and title fade-outs, so the first
                    // picture shows at once instead of after a fade.
                    OnFadeOut();
                    OnFadeOut();
                }
            }
            if (_hasToChange)
            {
                _chrono += Time.deltaTime;
            }
    }

    /// <summary>
    /// Both the background and its title call this, so the page only changes on the second call;
    /// reaching the last background wraps to index 0.
    /// </summary>
    void OnFadeOut()//on passe dans cette fonction quand il termine le FadeOut de la page
    {
        cptFadeOut += 1;//tant qu'il a pas atteint 2 on fait rien

        if (cptFadeOut == 2)//si cptFadeOut == 2 ça veut dire qu'il a terminé le fond et le titre
        { //on le remet à 0
            cptFadeOut = 0;
            //On change de page
            if (_currentBackGround < Backgrounds.Length - 1)
            {
                _currentBackGround += 1;
            }
            else
            {
                _currentBackGround = 0;
            }

            //Puis on fait le fade In

            _tween = Backgrounds[_currentBackGround].GetComponent<TweenColor>();
            _tween.callWhenFinished = "OnFadeIn";
            _tween.duration = duration;
            // Play(false) runs backwards from mFactor, so starting at 1 fades in from 1 to 0.
            _tween.mFactor = 1;
            _tween.Play(false);//le false marche en inverse on start à "mFactor" donc en fade in on met à 1 et ça part de 1 à 0. 

            _tweenTitle = Titles[_currentBackGround].GetComponent<TweenColor>();
            _tweenTitle.callWhenFinished = "OnFadeIn";
            _tweenTitle.duration = duration;
            _tweenTitle.mFactor = 1;
            _tweenTitle.Play(false);
        }
    }

    void OnFadeIn()
    {
        // Waits for both the background and the title to finish before restarting the chrono.
        cptFadeIn += 1; //Même système qu'au dessus

        if (cptFadeIn == 2)
        { 
            cptFadeIn = 0;
            _hasToChange = true; 
        }
    }
}

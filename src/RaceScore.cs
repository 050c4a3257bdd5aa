/*
 * Keeps the result of one race attempt. RaceManager sets whether it finished, the time and the
 * place. Stars come from the time against the target in Checkpoint races, or from the place in IA
 * races. SaveScore writes the best stars for the stage and unlocks the next one.
 */
using FG;
using UnityEngine;

public class RaceScore
{

    int _totalScore;
    string _formatedTime;
    Race _raceParams;
    int _stars;
    int _stepScore;
    int _position = 4;
    int _maxStars = 3;

    int _multiplierToCalculScore = 30;

    float _percentToGetStarsStep = 0.1f;

    public RaceScore(Race raceParams, int stepScore, int maxScore = 3)
    {
        _raceParams = raceParams;
        _stepScore = stepScore;
        _maxStars = maxScore;
    }

    public float Time { get; private set; }

    public int TotalScore
    {
        get
        {
            if (_raceParams != null)
            {
               
                // With a target of 120 and a time of 100, the score is 90000 + 20 × 1563 = 121260.
                // A time of 200 gives -35040, which is clamped to 0. If _raceParams is null, the
                // last computed value is returned.
                _totalScore = (int)(90000+(_raceParams.TargetTime - Time) * 1563 );
            }

            if (_totalScore < 0) _totalScore = 0;

            return _totalScore;
        }
        private set
        {

        }
    }

    public bool Finished { get; private set; }

    public string FormatedTime { get {
            return Utils.FormatedTime((int)Time);
        }
        private set {

        }
    }

    public int Position
    {
        get
        {
            return _position;
        }
        private set
        {

        }
    }

    public void SetFinished(bool finished)
    {
        Finished = finished;
    }

    public void SetTotalTime(float time)
    {
        Time = time;
    }

    public void SetPosition(int position) {
        _position = position;
    }

    public void SaveScore()
    {
        // Stages are keyed as course × 100 + stage, so course 2, stage 3 is 203. The stored rating
        // can only go up.
        if (rates.GetEtapeByName(rates.currentParcours * 100 + rates.currentEtape).rate < GetStars())
            rates.GetEtapeByName(rates.currentParcours * 100 + rates.currentEtape).rate = GetStars();

        // One star or more activates the next key, 204 in the example, if that stage exists.
        if (GetStars() >= 1 && rates.GetEtapeByName(rates.currentParcours * 100 + rates.currentEtape + 1) != null)
            rates.GetEtapeByName(rates.currentParcours * 100 + rates.currentEtape + 1).activation = true;



        rates.SaveEtapes();




    }

    public int GetStars()
    {
        Debug.Log("GetStars()");
        // An unfinished race always gets 0 stars.
        if (!Finished) return 0;

        _stars = 0;

        if (_raceParams.GameType == Race.EGameType.Checkpoint)
        {
            // The 3-star test compares whole seconds. With a 60-second target, 60.9 s still gets 3
            // stars, up to 66 s gets 2, up to 72 s gets 1, and anything slower gets 0.
            if ((int)Time <= (int)_raceParams.TargetTime)
            {
                _stars = 3;

            }
            else if (Time <= _raceParams.TargetTime * (1 + _percentToGetStarsStep))
            {
                _stars = 2;

            }
            else if (Time <= _raceParams.TargetTime * (1 + _percentToGetStarsStep * 2))
            {

                _stars = 1;
            }
        }
        else {


            // First place gets 3 stars, second 2 and third 1. Fourth place or -1 gets 0.
            if (_position == 1)
            {

                _stars = 3;
            }
            else if (_position == 2)
            {

                _stars = 2;
            }
            else if (_position == 3)
            {

                _stars = 1;
            }

        }

        Debug.Log(" _raceParams.GameType " + _raceParams.GameType);



        Debug.Log("_position " + _position);


        return _stars;
    }
}

/*
 * Keeps the current score in one of two layouts, chosen by edition. RENTEVAN uses one integer.
 * BRADENEX uses four per-level slots indexed by GameController.level, and finalScore sums them.
 * Clear drops the level slots. The setter also pings the score animation whenever the score rises
 * during a game.
 */
using UnityEngine;
using System;

public class Score : Singleton<Score>
{

    static int _score;
    static int[] _scores;

    public static void Clear()
    {
        _scores = null;
    }

    public static int score
    {
        set
        {
            // The comparison uses the getter, so in BRADENEX it is made against the current
            // level's slot.
            if (value > score && Helpers.CurrentlyInGame)
            {
                Singleton<AnimationEvents>.Instance.PingScore();
            }

            if (Config.version == Version.RENTEVAN)
            {
                _score = value;
            }
            else if (Config.version == Version.BRADENEX)
            {
                // In BRADENEX, setting the score outside the game clears all level scores.
                if (!Helpers.CurrentlyInGame)
                {
                    _scores = null;
                }
                else
                {
                    if (_scores == null)
                    {
                        // The level array is created lazily on the first in-game set and holds
                        // four levels, indexed 0 to 3.
                        _scores = new int[4];
                    }
                    _scores[GameController.level] = value;
                }
            }
        }
        get
        {
            if (Config.version == Version.RENTEVAN)
            {
                return _score;
            }
            else if (Config.version == Version.BRADENEX)
            {
                // The level is capped at 3 on read, so level 5 reads slot 3. With no array yet the
                // score is 0.
                return _scores != null ? _scores[Mathf.Min(GameController.level, 3)] : 0;
            }

            return 0;
        }

    }

    public static int first3LevelsScore
    {
        get
        {
            // Adds levels 0 to 2. The array is only filled in BRADENEX, so in RENTEVAN this is 0.
            return _scores != null ? (_scores[0] + _scores[1] + _scores[2]) : 0;
        }
    }

    public static int finalScore
    {
        get
        {
            if (Config.version == Version.RENTEVAN)
            {
                return score;
            }
            else
            {
                // The BRADENEX final score is the sum of all four levels, e.g. 5+3+4+2 = 14.
                if (Config.version == Version.BRADENEX && _scores != null)
                {
                    return (_scores[0] + _scores[1] + _scores[2] + _scores[3]);
                }
                else
                {
                    return score;
                }
            }
        }
    }
}

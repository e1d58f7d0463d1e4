/*
 * Defines four coroutines that share one pattern, plus a variant with a face and animation
 * (ThinkHungry). Each waits a frame, then walks the creature to a spot one unit in front of the
 * player if CheckNingen reports no zone. It then picks a voice and a random bracketed speech line
 * from _root._Live.JSBEhav, writes that line into _root._Live.MyName after saving the real name in
 * OrigName, and waits. ThinkSugarThrow, ThinkBegFood and ThinkComplain finish by restoring MyName,
 * clearing _RunningLoveAppeal, calling _root.EndOfCo() and setting _root._Ghost.AutoRecover.
 * ThinkHungry does the last three without restoring MyName, and ThinkLoveAppeal only restores
 * MyName.
 */
using System.Collections;
using UnityEngine;

public partial class js5Think : MonoBehaviour
{
    /// <summary>
    /// Hungry appeal: approach the player, then show a face, animation and voice chosen by JSBEhav,
    /// and hold the pose for a time scaled by PersonalityValue.
    /// </summary>
    public IEnumerator ThinkHungry()
    {
        // Pushes the rest of the body one frame past the call that starts the coroutine.
        yield return null;

        // The target is the player's position plus transform.forward, a unit vector, so the
        // creature aims for a point one unit in front of the player.
        Vector3 target = _root._World.GetPlayer().transform.position;
        target += _root._World.GetPlayer().transform.forward;

        // The walk is skipped for any zone other than none, so the appeal then plays wherever the
        // creature already stands.
        if (CheckNingen() == NingensensorZone.none)
        {
            // SetMoveTarget is retried until it returns true; the coroutine loops for as long as
            // it keeps refusing.
            while (!_root._Think.SetMoveTarget(target, 1f, false, true, 0.1f))
            {
                yield return new WaitForSeconds(0.1f);// あまり細かくしても意味ない可能性
            }

            // Arrival polling starts two frames after the target was accepted, not in the same
            // frame.
            yield return null;
            yield return null;

            // Polled once per frame with no timeout, so the coroutine stays here until IsArrived
            // returns true.
            while (_root._AIC.IsArrived() == false)
            {
                yield return null;
            }
        }

        // If JSBEhav matches none of the three branches, these stay as set here and MakeTransition
        // receives an empty name with face preset none.
        string AnimName = string.Empty;
        js5Face.JsFacePreset facetype = js5Face.JsFacePreset.none;

        // js5LiveMgr.JSBehavType.糞蟲
        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
        {
            AnimName = "rig|Kaechitee";

            facetype = js5Face.JsFacePreset.苦痛小;

            _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY14_テーーんq_泣);

            // Candidate speech lines; one of them replaces MyName below.
            string[] randomStr = { "[스시를 바치라는 테챠!!]", "[스테이크는 대령하란 테챠!!]", "[똥닌겐이 굼뜬테챠!!]", "[우마우마를 대령하라는 테챠!!]" };

            // OrigName is written only when it is empty and MyName is not, so a name saved by an
            // earlier appeal is never overwritten.
            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool flag = false;
                // Skips saving when MyName is already one of these lines, so a leftover speech
                // line from an earlier appeal is not kept as the real name.
                for (int i = 0; i < randomStr.Length; i++)
                {
                    if (randomStr[i].Equals(_root._Live.MyName))
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    _root._Live.OrigName = _root._Live.MyName;
            }

            // Random.Range with int arguments excludes the upper bound, so with four entries the
            // index is 0 to 3 and always in range.
            _root._Live.MyName = randomStr[Random.Range(0, randomStr.Length)];
        }
        // js5LiveMgr.JSBehavType.怠慢
        else if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.怠慢)
        {
            AnimName = "rig|NakiStand";

            facetype = js5Face.JsFacePreset.泣き;
            // Turns tears on and passes null to _HLC.SetTarget before the voice plays.
            _root._Emotion.Namida(true);
            _root._HLC.SetTarget(null);
            // The voice list includes VoiceMap.none, so the random pick can land on none.
            _root._Sound.PlayVoiceRandom(new[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.HY05_テチッ_弱 });
        }
        //  js5LiveMgr.JSBehavType.優良
        else if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
        {
            AnimName = "rig|PlayGetAndHold";

            facetype = js5Face.JsFacePreset.普通暗い;
            _root._Sound.PlayVoiceRandom(new[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.TCH04_て_地 });

            // Same saving and replacement steps as the branch above, over this branch's own list.
            string[] randomStr = { "[배가 고픈 테치!!]", "[먹을 것을 주시는 테치!!]", "[배고파요 테치!!]", "[밥주세요 테치!!]" };

            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool flag = false;
                for (int i = 0; i < randomStr.Length; i++)
                {
                    if (randomStr[i].Equals(_root._Live.MyName))
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    _root._Live.OrigName = _root._Live.MyName;
            }

            _root._Live.MyName = randomStr[Random.Range(0, randomStr.Length)];
        }

        // Turning, face and animation are all set after the branch, so every behaviour type gets
        // the turn toward the player's transform and eye point.
        _root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform, _root._World.GetPlayerEye());
        _root._Face.SetFaceType(facetype);
        _root._Anim.MakeTransition(AnimName);
        // Hold time is 1 + 2 × PersonalityValue seconds; for example PersonalityValue 0.5 gives 1
        // + 1 = 2 seconds.
        yield return new WaitForSeconds(1f + (_root._Live.PersonalityValue * 2f));

        // MyName is not restored here, so it still holds the chosen speech line when this
        // coroutine ends.
        _RunningLoveAppeal = false;
        _root.EndOfCo();
        _root._Ghost.AutoRecover = true;
    }

    /// <summary>
    /// Same approach and speech-line steps as ThinkHungry, with no face or animation change, a 0.5
    /// second wait, and only MyName restored at the end.
    /// </summary>
    public IEnumerator ThinkLoveAppeal()
    {
        yield return null;

        Vector3 target = _root._World.GetPlayer().transform.position;
        target += _root._World.GetPlayer().transform.forward;

        if (CheckNingen() == NingensensorZone.none)
        {
            while (!_root._Think.SetMoveTarget(target, 1f, false, true, 0.1f))
            {
                yield return new WaitForSeconds(0.1f);
            }
            yield return null;
            yield return null;

            while (_root._AIC.IsArrived() == false)
            {
                yield return null;
            }
        }

        // For 糞蟲 the list has five lines, so Random.Range(0, 5) picks an index 0 to 4.
        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
        {
            _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY14_テーーんq_泣);

            string[] randomStr = { "[스시를 바치라는 테챠!!]", "[스테이크를 대령하란 테챠!!]", "[똥닌겐이 굼뜬테챠!!]", "[쓸모없는 똥노예인 테챠!!]", "[우마우마를 대령하라는 테챠!!]" };

            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool flag = false;
                for (int i = 0; i < randomStr.Length; i++)
                {
                    if (randomStr[i].Equals(_root._Live.MyName))
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    _root._Live.OrigName = _root._Live.MyName;
            }

            _root._Live.MyName = randomStr[Random.Range(0, randomStr.Length)];
        }
        else if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.怠慢)
        {
            // The 怠慢 branch here also sets tears and clears the _HLC target, then uses a
            // three-line list, index 0 to 2.
            _root._Emotion.Namida(true);
            _root._HLC.SetTarget(null);
            _root._Sound.PlayVoiceRandom(new[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.HY05_テチッ_弱 });

            string[] randomStr = { "[굶으러고 이 집에 온게 아닌 테치!!]", "[배고파 죽겠는 테치!!]", "[밥을 내놔라 테치!!]" };

            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool flag = false;
                for (int i = 0; i < randomStr.Length; i++)
                {
                    if (randomStr[i].Equals(_root._Live.MyName))
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    _root._Live.OrigName = _root._Live.MyName;
            }

            _root._Live.MyName = randomStr[Random.Range(0, randomStr.Length)];
        }
        else if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
        {
            _root._Sound.PlayVoiceRandom(new[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.TCH04_て_地 });

            string[] randomStr = { "[배가 고픈 테치!!]", "[먹을 것을 주시는 테치!!]", "[배고파요 테치!!]", "[밥주세요 테치!!]" };

            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool flag = false;
                for (int i = 0; i < randomStr.Length; i++)
                {
                    if (randomStr[i].Equals(_root._Live.MyName))
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    _root._Live.OrigName = _root._Live.MyName;
            }

            _root._Live.MyName = randomStr[Random.Range(0, randomStr.Length)];
        }

        // The speech line stays in MyName for this half second before being put back.
        yield return new WaitForSeconds(0.5f);

        // Restores from OrigName whatever it holds; if MyName was empty at the start, OrigName
        // stayed empty and MyName is reset to an empty string.
        _root._Live.MyName = _root._Live.OrigName;
    }

    /// <summary>
    /// Runs the same steps as ThinkLoveAppeal, then also clears _RunningLoveAppeal, calls
    /// _root.EndOfCo() and sets _Ghost.AutoRecover.
    /// </summary>
    public IEnumerator ThinkSugarThrow()
    {
        yield return null;

        Vector3 target = _root._World.GetPlayer().transform.position;
        target += _root._World.GetPlayer().transform.forward;

        if (CheckNingen() == NingensensorZone.none)
        {
            while (!_root._Think.SetMoveTarget(target, 1f, false, true, 0.1f))
            {
                yield return new WaitForSeconds(0.1f);// あまり細かくしても意味ない可能性
            }
            yield return null;
            yield return null;

            while (_root._AIC.IsArrived() == false)
            {
                yield return null;
            }
        }

        // The three branches match ThinkLoveAppeal's lists and voices exactly.
        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
        {
            _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY14_テーーんq_泣);

            string[] randomStr = { "[스시를 바치라는 테챠!!]", "[스테이크를 대령하란 테챠!!]", "[똥닌겐이 굼뜬테챠!!]", "[쓸모없는 똥노예인 테챠!!]", "[우마우마를 대령하라는 테챠!!]" };

            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool flag = false;
                for (int i = 0; i < randomStr.Length; i++)
                {
                    if (randomStr[i].Equals(_root._Live.MyName))
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    _root._Live.OrigName = _root._Live.MyName;
            }

            _root._Live.MyName = randomStr[Random.Range(0, randomStr.Length)];
        }
        else if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.怠慢)
        {
            _root._Emotion.Namida(true);
            _root._HLC.SetTarget(null);
            _root._Sound.PlayVoiceRandom(new[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.HY05_テチッ_弱 });

            string[] randomStr = { "[굶으러고 이 집에 온게 아닌 테치!!]", "[배고파 죽겠는 테치!!]", "[밥을 내놔라 테치!!]" };

            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool flag = false;
                for (int i = 0; i < randomStr.Length; i++)
                {
                    if (randomStr[i].Equals(_root._Live.MyName))
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    _root._Live.OrigName = _root._Live.MyName;
            }

            _root._Live.MyName = randomStr[Random.Range(0, randomStr.Length)];
        }
        //  js5LiveMgr.JSBehavType.優良
        else if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
        {
            _root._Sound.PlayVoiceRandom(new[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.TCH04_て_地 });

            string[] randomStr = { "[배가 고픈 테치!!]", "[먹을 것을 주시는 테치!!]", "[배고파요 테치!!]", "[밥주세요 테치!!]" };

            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool flag = false;
                for (int i = 0; i < randomStr.Length; i++)
                {
                    if (randomStr[i].Equals(_root._Live.MyName))
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    _root._Live.OrigName = _root._Live.MyName;
            }

            _root._Live.MyName = randomStr[Random.Range(0, randomStr.Length)];
        }

        // Half-second display of the chosen line before the name is restored.
        yield return new WaitForSeconds(0.5f);

        // Restoring MyName comes before the flag reset and EndOfCo, so the real name is back
        // before the coroutine reports its end.
        _root._Live.MyName = _root._Live.OrigName;
        // Clears the flag before EndOfCo is called.
        _RunningLoveAppeal = false;
        _root.EndOfCo();
        _root._Ghost.AutoRecover = true;
    }

    /// <summary>
    /// Same steps and lists as ThinkSugarThrow, differing only in its one-second wait.
    /// </summary>
    public IEnumerator ThinkBegFood()
    {
        yield return null;

        Vector3 target = _root._World.GetPlayer().transform.position;
        target += _root._World.GetPlayer().transform.forward;

        if (CheckNingen() == NingensensorZone.none)
        {
            while (!_root._Think.SetMoveTarget(target, 1f, false, true, 0.1f))
            {
                yield return new WaitForSeconds(0.1f);
            }
            yield return null;
            yield return null;

            while (_root._AIC.IsArrived() == false)
            {
                yield return null;
            }
        }

        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
        {
            _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY14_テーーんq_泣);

            string[] randomStr = { "[스시를 바치라는 테챠!!]", "[스테이크를 대령하란 테챠!!]", "[똥닌겐이 굼뜬테챠!!]", "[쓸모없는 똥노예인 테챠!!]", "[우마우마를 대령하라는 테챠!!]" };

            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool flag = false;
                for (int i = 0; i < randomStr.Length; i++)
                {
                    if (randomStr[i].Equals(_root._Live.MyName))
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    _root._Live.OrigName = _root._Live.MyName;
            }

            _root._Live.MyName = randomStr[Random.Range(0, randomStr.Length)];
        }
        else if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.怠慢)
        {
            _root._Emotion.Namida(true);
            _root._HLC.SetTarget(null);
            _root._Sound.PlayVoiceRandom(new[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.HY05_テチッ_弱 });

            string[] randomStr = { "[굶으러고 이 집에 온게 아닌 테치!!]", "[배고파 죽겠는 테치!!]", "[밥을 내놔라 테치!!]" };

            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool flag = false;
                for (int i = 0; i < randomStr.Length; i++)
                {
                    if (randomStr[i].Equals(_root._Live.MyName))
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    _root._Live.OrigName = _root._Live.MyName;
            }

            _root._Live.MyName = randomStr[Random.Range(0, randomStr.Length)];
        }
        else if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
        {
            _root._Sound.PlayVoiceRandom(new[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.TCH04_て_地 });

            string[] randomStr = { "[배가 고픈 테치!!]", "[먹을 것을 주시는 테치!!]", "[배고파요 테치!!]", "[밥주세요 테치!!]" };

            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool flag = false;
                for (int i = 0; i < randomStr.Length; i++)
                {
                    if (randomStr[i].Equals(_root._Live.MyName))
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    _root._Live.OrigName = _root._Live.MyName;
            }

            _root._Live.MyName = randomStr[Random.Range(0, randomStr.Length)];
        }

        // The speech line stays in MyName for one second in this coroutine.
        yield return new WaitForSeconds(1f);

        _root._Live.MyName = _root._Live.OrigName;
        _RunningLoveAppeal = false;
        _root.EndOfCo();
        _root._Ghost.AutoRecover = true;
    }

    /// <summary>
    /// Same steps as ThinkBegFood with a 0.7 second wait; the 怠慢 list differs from the other
    /// coroutines in its third line.
    /// </summary>
    public IEnumerator ThinkComplain()
    {
        yield return null;

        Vector3 target = _root._World.GetPlayer().transform.position;
        target += _root._World.GetPlayer().transform.forward;

        if (CheckNingen() == NingensensorZone.none)
        {
            while (!_root._Think.SetMoveTarget(target, 1f, false, true, 0.1f))
            {
                yield return new WaitForSeconds(0.1f);
            }
            yield return null;
            yield return null;

            while (_root._AIC.IsArrived() == false)
            {
                yield return null;
            }
        }

        // 糞蟲 path: fixed voice plus a five-line list, as in the coroutines above.
        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
        {
            _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY14_テーーんq_泣);

            string[] randomStr = { "[스시를 바치라는 테챠!!]", "[스테이크를 대령하란 테챠!!]", "[똥닌겐이 굼뜬테챠!!]", "[쓸모없는 똥노예인 테챠!!]", "[우마우마를 대령하라는 테챠!!]" };

            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool flag = false;
                for (int i = 0; i < randomStr.Length; i++)
                {
                    if (randomStr[i].Equals(_root._Live.MyName))
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    _root._Live.OrigName = _root._Live.MyName;
            }

            _root._Live.MyName = randomStr[Random.Range(0, randomStr.Length)];
        }
        else if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.怠慢)
        {
            _root._Emotion.Namida(true);
            _root._HLC.SetTarget(null);
            _root._Sound.PlayVoiceRandom(new[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.HY05_テチッ_弱 });

            // Three lines, so the random index here is 0 to 2.
            string[] randomStr = { "[굶으러고 이 집에 온게 아닌 테치!!]", "[배고파 죽겠는 테치!!]", "[밥을 내놓는 테치!!]" };

            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool flag = false;
                for (int i = 0; i < randomStr.Length; i++)
                {
                    if (randomStr[i].Equals(_root._Live.MyName))
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    _root._Live.OrigName = _root._Live.MyName;
            }

            _root._Live.MyName = randomStr[Random.Range(0, randomStr.Length)];
        }
        else if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
        {
            // 優良 path: a voice picked from two entries, one of them none, plus the same four-line
            // list as the other coroutines.
            _root._Sound.PlayVoiceRandom(new[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.TCH04_て_地 });

            string[] randomStr = { "[배가 고픈 테치!!]", "[먹을 것을 주시는 테치!!]", "[배고파요 테치!!]", "[밥주세요 테치!!]" };

            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool flag = false;
                for (int i = 0; i < randomStr.Length; i++)
                {
                    if (randomStr[i].Equals(_root._Live.MyName))
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    _root._Live.OrigName = _root._Live.MyName;
            }

            _root._Live.MyName = randomStr[Random.Range(0, randomStr.Length)];
        }

        // After 0.7 seconds the name is restored and the same closing steps as ThinkBegFood run.
        yield return new WaitForSeconds(0.7f);

        _root._Live.MyName = _root._Live.OrigName;
        _RunningLoveAppeal = false;
        _root.EndOfCo();
        _root._Ghost.AutoRecover = true;
    }
}

/*
 * Makes the creature walk up to the player and beg for food, choosing a begging line, motion, face
 * and voice by its behaviour type. The four wrappers differ only in which tail arrays they pass
 * and in two flags: whether every behaviour type gets a size tail, and whether a large creature
 * screams. BegForFood first runs ApproachPlayerToBeg inline. SetBegName then swaps MyName for a
 * begging line and saves the usual name in OrigName. After a wait scaled by personality, MyName is
 * restored and the appeal state is cleared.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public partial class js5Think : MonoBehaviour
{
    static readonly string[] BegTailTiny = { "레치]", "레치..]", "레칫!!]", "레챠!!]", "레챠아아]", "레챠아악]" };
    static readonly string[] BegTailChild = { "테치]", "테치..]", "테칫!!]", "테챠!!]", "테챠아아]", "테챠아악]" };
    static readonly string[] BegTailMiddle = { "테스]", "테스..]", "테슷!!]", "테샤!!]", "테샤아아]", "테스요]" };
    static readonly string[] BegTailAdult = { "데스]", "데스..]", "데스우]", "데슷!!]", "데샤!!]", "데샤아아]", "데스요]" };
    /// <summary>
    /// The short variants are the full middle and adult arrays without their last entry.
    /// </summary>
    static readonly string[] BegTailMiddleShort = { "테스]", "테스..]", "테슷!!]", "테샤!!]", "테샤아아]" };
    static readonly string[] BegTailAdultShort = { "데스]", "데스..]", "데스우]", "데슷!!]", "데샤!!]", "데샤아아]" };

    static readonly string[] BegNamesSelfish =
    {
        "[스시를 바치라는",
        "[스테이크를 대령하란",
        "[똥닌겐이 굼뜬",
        "[쓸모없는 똥노예인",
        "[우마우마를 대령하라는",
        "[테에에 뭘 보고 있는",
        "[멍청한 똥닌겐은 어서 우마우마를 가져오는",
        "[세레브한 아타치에게 스시와 스테이크를 바치는",
        "[가난하고 무능한 똥닌겐 때문에 배고픈"
    };
    static readonly string[] BegNamesCrybaby =
    {
        "[굶으러고 이 집에 온게 아닌",
        "[배고파 죽겠는",
        "[밥을 내놓는",
        "[히끅 히끅",
        "[와타시는 불행한"
    };
    static readonly string[] BegNamesGood =
    {
        "[배가 고픈",
        "[먹을 것을 주시는",
        "[배고파요",
        "[밥주세요"
    };

    // Only the well-behaved one adds its size tail to the begging line.
    IEnumerator BegForFoodPlain()
    {
        return BegForFood(BegTailMiddle, BegTailAdult, false, false);
    }

    IEnumerator BegForFoodTailed()
    {
        return BegForFood(BegTailMiddle, BegTailAdult, true, false);
    }

    IEnumerator BegForFoodScream()
    {
        return BegForFood(BegTailMiddle, BegTailAdult, true, true);
    }

    IEnumerator BegForFoodScreamShort()
    {
        return BegForFood(BegTailMiddleShort, BegTailAdultShort, true, true);
    }

    /// <summary>
    /// With tailOnEveryName set, one tail is picked up front and used by all three behaviour types.
    /// When it is false, only the 優良 branch draws a tail. With screamBySize set, an L or XL 糞蟲
    /// plays HY10 instead of HY14.
    /// </summary>
    IEnumerator BegForFood(string[] middleTails, string[] adultTails, bool tailOnEveryName, bool screamBySize)
    {
        yield return null;

        // The approach is stepped by hand, so its waits are yielded through this same coroutine
        // instead of starting a second one.
        IEnumerator approach = ApproachPlayerToBeg();
        while (approach.MoveNext())
        {
            yield return approach.Current;
        }

        string motion = string.Empty;
        js5Face.JsFacePreset face = js5Face.JsFacePreset.none;
        string tail = tailOnEveryName ? PickBegTail(middleTails, adultTails) : null;

        // If the behaviour type matches none of the three branches, motion stays empty, face stays
        // none and the name is left as it is, but the ending below still runs.
        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
        {
            motion = "rig|Kaechitee";
            face = js5Face.JsFacePreset.苦痛小;
            if (screamBySize && (_root._Live.Size == js5LiveMgr.TargetSize.L || _root._Live.Size == js5LiveMgr.TargetSize.XL))
            {
                _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY10_ちゃああああああああ, 0f, 0f, false);
            }
            else
            {
                _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY14_テーーんq_泣, 0f, 0f, false);
            }
            SetBegName(BegNamesSelfish, tail);
        }
        else if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.愚逆)
        {
            motion = "rig|NakiStand";
            face = js5Face.JsFacePreset.泣き;
            _root._Emotion.Namida(true);
            _root._HLC.SetTarget(null, 0f, 0.1f);
            _root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.HY05_テチッ_弱 }, null, 0f, false);
            SetBegName(BegNamesCrybaby, tail);
        }
        else if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
        {
            motion = "rig|PlayHold";
            face = js5Face.JsFacePreset.普通暗い;
            _root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.TCH04_て_地 }, null, 0f, false);
            if (!tailOnEveryName)
            {
                tail = PickBegTail(middleTails, adultTails);
            }
            SetBegName(BegNamesGood, tail);
        }

        _root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer(null).transform, _root._World.GetPlayerEye());
        _root._Face.SetFaceType(face);
        _root._Anim.MakeTransition(motion, 0, null);
        // The wait grows with personality; for example, a PersonalityValue of 0.5 gives 1 + 0.5 ×
        // 2 = 2 seconds.
        yield return new WaitForSeconds(1f + _root._Live.PersonalityValue * 2f);

        // OrigName is not cleared here, so a later SetBegName keeps whichever name was saved
        // first.
        _root._Live.MyName = _root._Live.OrigName;
        _RunningLoveAppeal = false;
        _root.EndOfCo();
        _root._Ghost.AutoRecover = true;
    }

    IEnumerator ApproachPlayerToBeg()
    {
        // The target is the player's position plus its forward vector, which is one unit in front
        // of the player.
        Vector3 target = _root._World.GetPlayer(null).transform.position;
        target += _root._World.GetPlayer(null).transform.forward;
        // If CheckNingen reports no zone, the creature skips the walk and begs from where it
        // stands.
        if (CheckNingen() == NingensensorZone.none)
        {
            yield break;
        }

        // Retries every 0.1 seconds until the move target is accepted; two frames then pass before
        // arrival is checked once per frame.
        while (!_root._Think.SetMoveTarget(target, 1f, false, true, 0.1f))
        {
            yield return new WaitForSeconds(0.1f);
        }
        yield return null;
        yield return null;

        while (!_root._AIC.IsArrived())
        {
            yield return null;
        }
    }

    string PickBegTail(string[] middleTails, string[] adultTails)
    {
        string[] tails;
        // Size is compared with the integer 1 here, and that case gets the child tails. L gets the
        // middle array, XL gets the adult array, and every other size gets the tiny tails.
        if (_root._Live.Size == 1)
        {
            tails = BegTailChild;
        }
        else if (_root._Live.Size == js5LiveMgr.TargetSize.L)
        {
            tails = middleTails;
        }
        else if (_root._Live.Size == js5LiveMgr.TargetSize.XL)
        {
            tails = adultTails;
        }
        else
        {
            tails = BegTailTiny;
        }
        // Random.Range with ints excludes the upper bound, so any index from 0 to Length − 1 can
        // be drawn.
        return tails[UnityEngine.Random.Range(0, tails.Length)];
    }

    // Remembers the usual name once, unless the current name is already a begging line.
    void SetBegName(string[] begNames, string tail)
    {
        // The name is saved only when nothing is saved yet and the current name is non-empty. A
        // name starting with a line from this same list is skipped, so that line is not stored as
        // the usual name.
        if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
        {
            bool alreadyBegging = false;
            for (int i = 0; i < begNames.Length; i++)
            {
                if (_root._Live.MyName.StartsWith(begNames[i]))
                {
                    alreadyBegging = true;
                    break;
                }
            }
            if (!alreadyBegging)
            {
                _root._Live.OrigName = _root._Live.MyName;
            }
        }

        string name = begNames[UnityEngine.Random.Range(0, begNames.Length)];
        // A null tail leaves the line bare; otherwise a single space joins the line and the tail.
        _root._Live.MyName = tail == null ? name : name + " " + tail;
    }
}

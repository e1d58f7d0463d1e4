/*
 * Four coroutines make the creature perform a short appeal to the player. Each one waits a frame
 * and walks to a point just in front of the player unless CheckNingen already reports a zone. It
 * then chooses an animation, face preset, voice and a temporary MyName phrase from
 * _root._Live.JSBEhav, turns toward the player and holds the pose for a time based on personality.
 * Afterwards it restores MyName from OrigName, clears _RunningLoveAppeal, calls _root.EndOfCo and
 * turns _Ghost.AutoRecover back on. The coroutines share the OrigName save-and-restore rule and
 * differ in their phrase tables, the held animation and, for CamAppeal, a size-based suffix.
 */
using UnityEngine;
using System.Collections;

public partial class js5Think : MonoBehaviour
{
    // ##################################################
    // 愛情表現
    // ##################################################
    #region 愛情表現
    IEnumerator HoldAppeal()
    {
        // The first yield moves all work to the frame after the coroutine starts, so the player
        // position below is read then and not when the coroutine is created.
        yield return null;

        // transform.forward has unit length, so the target is one unit ahead of the player. It is
        // captured once: if the player moves during the walk, the destination does not follow.
        Vector3 target = _root._World.GetPlayer().transform.position + _root._World.GetPlayer().transform.forward;

        // The walk happens only when CheckNingen returns NingensensorZone.none. Any other zone
        // skips straight to the pose where the creature already stands.
        if (CheckNingen() == NingensensorZone.none)
        {
            // SetMoveTarget is retried every 0.1 seconds until it returns true. If it never
            // accepts the target, the coroutine stays in this loop and the cleanup at the end is
            // never reached.
            while (_root._Think.SetMoveTarget(target, 1f, false, true, 0.1f) == false)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // Two frames pass after the move is accepted before IsArrived is polled. Polling then
            // happens once per frame with no timeout.
            yield return null;
            yield return null;

            while (_root._AIC.IsArrived() == false)
            {
                yield return null;
            }
        }

        // These defaults survive if JSBEhav matches none of the three branches. In that case
        // MakeTransition gets an empty name, the face preset is none, no voice plays and MyName is
        // not replaced.
        string AnimName = string.Empty;
        js5Face.JsFacePreset FacePreset = js5Face.JsFacePreset.none;

        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
        {
            AnimName = "rig|Kaechitee";
            FacePreset = js5Face.JsFacePreset.苦痛小;

            _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY14_テーーんq_泣);


            // These are the phrases temporarily shown in place of MyName while the pose is held.
            string[] AngyaLab = new string[] {
                "[스시를 바치라는 테챠!!]",
                "[스테이크를 대령하란 테챠!!]",
                "[똥닌겐이 굼뜬테챠!!]",
                "[쓸모없는 똥노예인 테챠!!]",
                "[우마우마를 대령하라는 테챠!!]",
            };

            // The real name is saved only when OrigName is still empty and MyName is non-empty.
            // The loop adds one more condition: MyName must not already be a phrase from this
            // table, so a phrase shown by an earlier appeal is not saved as the name. For example,
            // with MyName "Mimi" and OrigName "", OrigName becomes "Mimi".
            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool checkOB = false;
                for (int i = 0; i < AngyaLab.Length; ++i)
                {
                    if (AngyaLab[i].Equals(_root._Live.MyName))
                    {
                        checkOB = true;
                        break;
                    }
                }

                if (!checkOB)
                {
                    _root._Live.OrigName = _root._Live.MyName;
                }
            }
            // The integer overload of Random.Range excludes its upper bound, so the index here is
            // 0 to 4 and every phrase can be chosen.
            _root._Live.MyName = AngyaLab[Random.Range(0, AngyaLab.Length)];

        }
        else if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.知能)
        {
            AnimName = "rig|NakiStand";
            FacePreset = js5Face.JsFacePreset.泣き;

            // Only this branch turns on tears and passes a null target to _HLC. The other branches
            // leave both unchanged.
            _root._Emotion.Namida(true);
            _root._HLC.SetTarget(null, 0, 0.1f);

            // One of the two choices is VoiceMap.none, so the pick can land on that entry instead
            // of the weak cry.
            _root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {
                js5SndMap.VoiceMap.none,
                js5SndMap.VoiceMap.HY05_テチッ_弱,
                });

            string[] NakiLab = new string[]
            {
                "[굶으러고 이 집에 온게 아닌 테치!!]",
                "[배고파 죽겠는 테치!!]",
                "[밥을 내놓는 테치!!]",
            };

            // Same save rule as above, checked against this three-phrase table.
            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool checkOB = false;
                for (int i = 0; i < NakiLab.Length; ++i)
                {
                    if (NakiLab[i].Equals(_root._Live.MyName))
                    {
                        checkOB = true;
                        break;
                    }
                }

                if (!checkOB)
                {
                    _root._Live.OrigName = _root._Live.MyName;
                }
            }


            // Index range is 0 to 2.
            _root._Live.MyName = NakiLab[Random.Range(0, NakiLab.Length)];
        }
        else if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
        {
            // In this method only, the 優良 branch uses the PlayGetAndHold animation. The other
            // three coroutines use PlayHold here.
            AnimName = "rig|PlayGetAndHold";
            FacePreset = js5Face.JsFacePreset.普通暗い;

            _root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {
                js5SndMap.VoiceMap.none,
                js5SndMap.VoiceMap.TCH04_て_地,
                });

            string[] RabLab = new string[]
            {
                "[배가 고픈 테치!!]",
                "[먹을 것을 주시는 테치!!]",
                "[배고파요 테치!!]",
                "[밥주세요 테치!!]"
            };


            // Same save rule, checked against the four polite phrases.
            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool checkOB = false;
                for (int i = 0; i < RabLab.Length; ++i)
                {
                    if (RabLab[i].Equals(_root._Live.MyName))
                    {
                        checkOB = true;
                        break;
                    }
                }

                if (!checkOB)
                {
                    _root._Live.OrigName = _root._Live.MyName;
                }
            }


            _root._Live.MyName = RabLab[Random.Range(0, RabLab.Length)];
        }



        // Turning, face and animation are applied after the branch so all behaviour types share
        // them. The head is aimed using both the player transform and the eye point from
        // GetPlayerEye.
        _root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform, _root._World.GetPlayerEye());
        _root._Face.SetFaceType(FacePreset);
        _root._Anim.MakeTransition(AnimName, 0, null);

        // The hold lasts 1 + PersonalityValue × 2 seconds. For example, a PersonalityValue of 1
        // holds for 3 seconds and 0 holds for 1 second.
        yield return new WaitForSeconds(1f + _root._Live.PersonalityValue * 2);

        // MyName takes whatever OrigName holds. OrigName is not cleared here, so later appeals
        // skip the save block and restore the same first-saved value.
        _root._Live.MyName = _root._Live.OrigName;

        // The flag is cleared before EndOfCo so the next appeal can start once this one reports
        // its end.
        _RunningLoveAppeal = false;

        _root.EndOfCo();
        // AutoRecover is switched back on as the last step, after the coroutine has reported its
        // end.
        _root._Ghost.AutoRecover = true;
    }


    /// <summary>
    /// Same flow as HoldAppeal: frame wait, optional walk, a branch on JSBEhav, a timed hold and
    /// then restore. The phrase tables match HoldAppeal, and only the 優良 animation differs.
    /// </summary>
    IEnumerator SexCompliments()
    {
        yield return null;

        Vector3 target = _root._World.GetPlayer().transform.position + _root._World.GetPlayer().transform.forward;

        // The walk is skipped when CheckNingen reports any zone other than none.
        if (CheckNingen() == NingensensorZone.none)
        {
            while (_root._Think.SetMoveTarget(target, 1f, false, true, 0.1f) == false)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // Two frames pass before arrival polling begins.
            yield return null;
            yield return null;

            while (_root._AIC.IsArrived() == false)
            {
                yield return null;
            }
        }

        // If JSBEhav fits no branch, these empty defaults reach the shared turn, face and
        // animation calls below.
        string AnimName = string.Empty;
        js5Face.JsFacePreset FacePreset = js5Face.JsFacePreset.none;

        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
        {
            AnimName = "rig|Kaechitee";
            FacePreset = js5Face.JsFacePreset.苦痛小;

            _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY14_テーーんq_泣);


            string[] AngyaLab = new string[] {
                "[스시를 바치라는 테챠!!]",
                "[스테이크를 대령하란 테챠!!]",
                "[똥닌겐이 굼뜬테챠!!]",
                "[쓸모없는 똥노예인 테챠!!]",
                "[우마우마를 대령하라는 테챠!!]",
            };

            // Same OrigName save rule as HoldAppeal, checked against this five-phrase table.
            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool checkOB = false;
                for (int i = 0; i < AngyaLab.Length; ++i)
                {
                    if (AngyaLab[i].Equals(_root._Live.MyName))
                    {
                        checkOB = true;
                        break;
                    }
                }

                if (!checkOB)
                {
                    _root._Live.OrigName = _root._Live.MyName;
                }
            }
            _root._Live.MyName = AngyaLab[Random.Range(0, AngyaLab.Length)];

        }
        else if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.知能)
        {
            AnimName = "rig|NakiStand";
            FacePreset = js5Face.JsFacePreset.泣き;

            // Tears and the null look target are set only for the 知能 type.
            _root._Emotion.Namida(true);
            _root._HLC.SetTarget(null, 0, 0.1f);

            _root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {
                js5SndMap.VoiceMap.none,
                js5SndMap.VoiceMap.HY05_テチッ_弱,
                });

            string[] NakiLab = new string[]
            {
                "[굶으러고 이 집에 온게 아닌 테치!!]",
                "[배고파 죽겠는 테치!!]",
                "[밥을 내놓는 테치!!]",
            };

            // The save rule is checked here against the three crying phrases.
            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool checkOB = false;
                for (int i = 0; i < NakiLab.Length; ++i)
                {
                    if (NakiLab[i].Equals(_root._Live.MyName))
                    {
                        checkOB = true;
                        break;
                    }
                }

                if (!checkOB)
                {
                    _root._Live.OrigName = _root._Live.MyName;
                }
            }


            _root._Live.MyName = NakiLab[Random.Range(0, NakiLab.Length)];
        }
        else if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
        {            
            // PlayHold here is where this method differs from HoldAppeal, which uses
            // PlayGetAndHold.
            AnimName = "rig|PlayHold";
            FacePreset = js5Face.JsFacePreset.普通暗い;

            _root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {
                js5SndMap.VoiceMap.none,
                js5SndMap.VoiceMap.TCH04_て_地,
                });

            string[] RabLab = new string[]
            {
                "[배가 고픈 테치!!]",
                "[먹을 것을 주시는 테치!!]",
                "[배고파요 테치!!]",
                "[밥주세요 테치!!]"
            };


            // The save rule is checked against the four polite phrases.
            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool checkOB = false;
                for (int i = 0; i < RabLab.Length; ++i)
                {
                    if (RabLab[i].Equals(_root._Live.MyName))
                    {
                        checkOB = true;
                        break;
                    }
                }

                if (!checkOB)
                {
                    _root._Live.OrigName = _root._Live.MyName;
                }
            }


            _root._Live.MyName = RabLab[Random.Range(0, RabLab.Length)];
        }



        _root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform, _root._World.GetPlayerEye());
        _root._Face.SetFaceType(FacePreset);
        _root._Anim.MakeTransition(AnimName, 0, null);

        // The hold is again 1 + PersonalityValue × 2 seconds. A value of 0.5 gives 2 seconds.
        yield return new WaitForSeconds(1f + _root._Live.PersonalityValue * 2);

        // Restoring from OrigName undoes the temporary phrase before the end flags are reset.
        _root._Live.MyName = _root._Live.OrigName;

        _RunningLoveAppeal = false;

        _root.EndOfCo();
        _root._Ghost.AutoRecover = true;
    }


    /// <summary>
    /// Same flow and save-and-restore rule as HoldAppeal, but the 糞蟲 and 知能 tables are longer and
    /// the 優良 branch uses PlayHold.
    /// </summary>
    IEnumerator HungryAppeal()
    {
        yield return null;

        Vector3 target = _root._World.GetPlayer().transform.position + _root._World.GetPlayer().transform.forward;

        // The approach happens only when no zone is reported.
        if (CheckNingen() == NingensensorZone.none)
        {
            while (_root._Think.SetMoveTarget(target, 1f, false, true, 0.1f) == false)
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

        string AnimName = string.Empty;
        js5Face.JsFacePreset FacePreset = js5Face.JsFacePreset.none;

        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
        {
            AnimName = "rig|Kaechitee";
            FacePreset = js5Face.JsFacePreset.苦痛小;

            _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY14_テーーんq_泣);


            // Nine phrases, so the random index runs from 0 to 8. The membership check below scans
            // all nine, so any of them left in MyName is never saved as the real name.
            string[] AngyaLab = new string[] {
                "[스시를 바치라는 테챠!!]",
                "[스테이크를 대령하란 테챠!!]",
                "[똥닌겐이 굼뜬테챠!!]",
                "[쓸모없는 똥노예인 테챠!!]",
                "[우마우마를 대령하라는 테챠!!]",
                "[테에에 뭘 보고 있는 테샷!!]",
                "[멍청한 똥닌겐은 어서 우마우마를 가져오는 테챳!!]",
                "[세레브한 아타치에게 스시와 스테이크를 바치는 테차아앗!!]",
                "[가난하고 무능한 똥닌겐 때문에 배고픈 테챠!!]"
            };

            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool checkOB = false;
                for (int i = 0; i < AngyaLab.Length; ++i)
                {
                    if (AngyaLab[i].Equals(_root._Live.MyName))
                    {
                        checkOB = true;
                        break;
                    }
                }

                if (!checkOB)
                {
                    _root._Live.OrigName = _root._Live.MyName;
                }
            }
            _root._Live.MyName = AngyaLab[Random.Range(0, AngyaLab.Length)];

        }
        else if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.知能)
        {
            AnimName = "rig|NakiStand";
            FacePreset = js5Face.JsFacePreset.泣き;

            _root._Emotion.Namida(true);
            _root._HLC.SetTarget(null, 0, 0.1f);

            _root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {
                js5SndMap.VoiceMap.none,
                js5SndMap.VoiceMap.HY05_テチッ_弱,
                });

            // Five phrases with index 0 to 4, covered by the same membership check.
            string[] NakiLab = new string[]
            {
                "[굶으러고 이 집에 온게 아닌 테치!!]",
                "[배고파 죽겠는 테치!!]",
                "[밥을 내놓는 테치!!]",
                "[히끅 히끅!!]",
                "[아타치는 불행한 테치..]"
            };

            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool checkOB = false;
                for (int i = 0; i < NakiLab.Length; ++i)
                {
                    if (NakiLab[i].Equals(_root._Live.MyName))
                    {
                        checkOB = true;
                        break;
                    }
                }

                if (!checkOB)
                {
                    _root._Live.OrigName = _root._Live.MyName;
                }
            }


            _root._Live.MyName = NakiLab[Random.Range(0, NakiLab.Length)];
        }
        else if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
        {
            AnimName = "rig|PlayHold";
            FacePreset = js5Face.JsFacePreset.普通暗い;

            _root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {
                js5SndMap.VoiceMap.none,
                js5SndMap.VoiceMap.TCH04_て_地,
                });

            // The four polite phrases are the same as in the other two methods.
            string[] RabLab = new string[]
            {
                "[배가 고픈 테치!!]",
                "[먹을 것을 주시는 테치!!]",
                "[배고파요 테치!!]",
                "[밥주세요 테치!!]"
            };


            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool checkOB = false;
                for (int i = 0; i < RabLab.Length; ++i)
                {
                    if (RabLab[i].Equals(_root._Live.MyName))
                    {
                        checkOB = true;
                        break;
                    }
                }

                if (!checkOB)
                {
                    _root._Live.OrigName = _root._Live.MyName;
                }
            }


            _root._Live.MyName = RabLab[Random.Range(0, RabLab.Length)];
        }



        _root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform, _root._World.GetPlayerEye());
        _root._Face.SetFaceType(FacePreset);
        _root._Anim.MakeTransition(AnimName, 0, null);

        // The hold uses the same formula, so behaviour type does not change its length.
        yield return new WaitForSeconds(1f + _root._Live.PersonalityValue * 2);

        // Restoring here leaves OrigName set, as in the other coroutines.
        _root._Live.MyName = _root._Live.OrigName;

        _RunningLoveAppeal = false;

        _root.EndOfCo();
        _root._Ghost.AutoRecover = true;
    }


    /// <summary>
    /// The phrases here are prefixes without a closing bracket. Each shown name is a prefix, a
    /// space and a suffix chosen by _root._Live.Size, so both the phrase and the save check work
    /// differently from the other three coroutines.
    /// </summary>
    IEnumerator CamAppeal()
    {
        yield return null;

        Vector3 target = _root._World.GetPlayer().transform.position + _root._World.GetPlayer().transform.forward;

        if (CheckNingen() == NingensensorZone.none)
        {
            while (_root._Think.SetMoveTarget(target, 1f, false, true, 0.1f) == false)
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

        string AnimName = string.Empty;
        js5Face.JsFacePreset FacePreset = js5Face.JsFacePreset.none;

        // Each suffix table ends its entries with the closing bracket that the prefixes leave
        // open. One table is chosen per size class.
        string[] sizeLab = new string[] {
                    "레치]", "레치..]", "레칫!!]", "레챠!!]", "레챠아아]", "레챠아악]"
                };

        string[] sizeLab2 = new string[] {
                    "테치]", "테치..]", "테칫!!]", "테챠!!]", "테챠아아]", "테챠아악]"
                };

        string[] sizeLab3 = new string[] {
                    "테스]", "테스..]", "테슷!!]", "테샤!!]", "테샤아아]", "테스요]"
                };

        // This table has seven entries, while the other three have six. Random.Range reads each
        // table's own Length, so every entry stays reachable.
        string[] sizeLab4 = new string[] {
                    "데스]", "데스..]", "데스우]", "데슷!!]", "데샤!!]", "데샤아아]", "데스요]"
                };

        // If Size matches none of the four checks, the suffix stays empty. The name then ends in a
        // trailing space and has no closing bracket.
        string size = "";

        // Size 0 and 1 are tested as numbers and the larger classes through TargetSize.L and
        // TargetSize.XL. Only the first matching check runs.
        if (_root._Live.Size == 0)
        {
            size = sizeLab[Random.Range(0, sizeLab.Length)];
        }
        else if (_root._Live.Size == 1)
        {
            size = sizeLab2[Random.Range(0, sizeLab2.Length)];
        }
        else if (_root._Live.Size == js5LiveMgr.TargetSize.L)
        {
            size = sizeLab3[Random.Range(0, sizeLab3.Length)];
        }
        else if (_root._Live.Size == js5LiveMgr.TargetSize.XL)
        {
            size = sizeLab4[Random.Range(0, sizeLab4.Length)];        
        }

        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
        {
            AnimName = "rig|Kaechitee";
            FacePreset = js5Face.JsFacePreset.苦痛小;

            _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY14_テーーんq_泣);


            // These prefixes match the HungryAppeal phrases with their endings removed, which the
            // size suffix then supplies.
            string[] AngyaLab = new string[] {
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

            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool checkOB = false;
                for (int i = 0; i < AngyaLab.Length; ++i)
                {
                    // StartsWith is used because a shown name is a prefix plus " " plus a suffix,
                    // so exact equality with a table entry would never match. This check keeps a
                    // phrase from an earlier CamAppeal from being saved as OrigName.
                    if (_root._Live.MyName.StartsWith(AngyaLab[i]))
                    {
                        checkOB = true;
                        break;
                    }
                }

                if (!checkOB)
                {
                    _root._Live.OrigName = _root._Live.MyName;
                }
            }
            // For example, prefix "[배고파요" with Size 1 and suffix "테치]" gives "[배고파요 테치]".
            _root._Live.MyName = AngyaLab[Random.Range(0, AngyaLab.Length)] + " " + size;

        }
        else if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.知能)
        {
            AnimName = "rig|NakiStand";
            FacePreset = js5Face.JsFacePreset.泣き;

            _root._Emotion.Namida(true);
            _root._HLC.SetTarget(null, 0, 0.1f);

            _root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {
                js5SndMap.VoiceMap.none,
                js5SndMap.VoiceMap.HY05_テチッ_弱,
                });

            // Five prefixes for the crying behaviour, combined with the same size suffix.
            string[] NakiLab = new string[]
            {
                "[굶으러고 이 집에 온게 아닌",
                "[배고파 죽겠는",
                "[밥을 내놓는",
                "[히끅 히끅",
                "[와타시는 불행한"
            };

            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool checkOB = false;
                for (int i = 0; i < NakiLab.Length; ++i)
                {
                    // A prefix test is used for the same reason as in the 糞蟲 branch: shown names
                    // carry a suffix.
                    if (_root._Live.MyName.StartsWith(NakiLab[i]))
                    {
                        checkOB = true;
                        break;
                    }
                }

                if (!checkOB)
                {
                    _root._Live.OrigName = _root._Live.MyName;
                }
            }


            // The prefix index runs from 0 to 4. The suffix was fixed once above, so every branch
            // uses the same suffix.
            _root._Live.MyName = NakiLab[Random.Range(0, NakiLab.Length)] + " " + size;
        }
        else if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
        {
            AnimName = "rig|PlayHold";
            FacePreset = js5Face.JsFacePreset.普通暗い;

            _root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {
                js5SndMap.VoiceMap.none,
                js5SndMap.VoiceMap.TCH04_て_地,
                });

            // Four polite prefixes, completed by the size suffix.
            string[] HowlLab = new string[]
            {
                "[배가 고픈",
                "[먹을 것을 주시는",
                "[배고파요",
                "[밥주세요",
            };


            if (_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals(""))
            {
                bool checkOB = false;
                for (int i = 0; i < HowlLab.Length; ++i)
                {
                    // Any name beginning with one of these prefixes counts as an earlier appeal
                    // phrase and is not saved.
                    if (_root._Live.MyName.StartsWith(HowlLab[i]))
                    {
                        checkOB = true;
                        break;
                    }
                }

                if (!checkOB)
                {
                    _root._Live.OrigName = _root._Live.MyName;
                }
            }

            _root._Live.MyName = HowlLab[Random.Range(0, HowlLab.Length)] + " " + size;

        }

        // The turn, face and animation calls are shared after the branch, as in the other
        // coroutines.
        _root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform, _root._World.GetPlayerEye());
        _root._Face.SetFaceType(FacePreset);
        _root._Anim.MakeTransition(AnimName, 0, null);

        // The hold lasts 1 + PersonalityValue × 2 seconds, the same as in the other three.
        yield return new WaitForSeconds(1f + _root._Live.PersonalityValue * 2);

        // The combined prefix-and-suffix phrase is replaced by the saved original name.
        _root._Live.MyName = _root._Live.OrigName;

        _RunningLoveAppeal = false;

        // EndOfCo runs after the flag is cleared, and AutoRecover is turned on last, as in the
        // other coroutines.
        _root.EndOfCo();
        _root._Ghost.AutoRecover = true;
    }
    #endregion
}

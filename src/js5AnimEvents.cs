/*
 * Sound handlers for the character: random voice lines, a sleep-breath voice behind a flag, and
 * step sounds. Each call goes through _root._Sound.
 */
using UnityEngine;

public class js5AnimEvents : MonoBehaviour {
    private js5Root _root;
    // Use this for initialization
    void Start () {
        _root = GetComponent<js5Root>();
    }
    public bool _NeikiTes;
    public void AVoiceNaki() {
        // The voice is skipped while layer 0 is crossfading.
        if (!_root._Anim.IsInTransition(0)) {
            // The same random volume, from 0 to 0.2, goes to whichever voice set is chosen.
            float volume = Random.Range(0.0f, 0.2f);
            // Characters of size L or XL use one pair of voices and all others another. In each
            // call, the float array is passed with one entry per voice entry.
            if (_root._Live.Size == js5LiveMgr.TargetSize.L || _root._Live.Size == js5LiveMgr.TargetSize.XL) {
                _root._Sound.PlayVoiceRandom(
                    new js5SndMap.VoiceMap[] {
                        js5SndMap.VoiceMap.none,
                        js5SndMap.VoiceMap.TES10_手u巣r,
                        js5SndMap.VoiceMap.TES10_手u巣r,
                    },
                new float[] {
                        0,
                        0.5f,
                        0.5f,
                    },
                    volume
                    );
            } else {
                _root._Sound.PlayVoiceRandom(
                    new js5SndMap.VoiceMap[] {
					js5SndMap.VoiceMap.none,
                        js5SndMap.VoiceMap.HY05_テチッ_弱,
                        js5SndMap.VoiceMap.HY05_テチッ_弱,
                    },
                new float[] {
                        0,
                        0.2f,
                        0.2f,
                    },
                    volume
                    );
            }
        }
    }
    /// <summary>
    /// Passes two entries with all float values at 0.
    /// </summary>
    public void AVoiceKyoro() {
        _root._Sound.PlayVoiceRandom(
                    new js5SndMap.VoiceMap[] {
					js5SndMap.VoiceMap.none,
					js5SndMap.VoiceMap.TE03_テq,
                    },
                new float[] {
                        0f, 0f
                    },
                    0f
                    );
    }
    public void NeikiTes(){
        // Plays only while the inspector-visible _NeikiTes flag is set, with a random final
        // argument from 0 to 0.1.
        if(_NeikiTes){
            _root._Sound.PlayVoiceMust(js5SndMap.VoiceMap.TES11_テス寝息,0f,Random.Range(0f, 0.1f));
        }
    }

    float _NextStep;
    float _NextStepLeft;
    float _NextStepRight;
    int _LastSide;
    /// <summary>
    /// Plays a step only while moving forward. Each foot has its own 0.4 s cooldown, and any step
    /// waits 0.2 s after the last one. For example, a right step at t = 1.0 blocks another right
    /// step until after 1.4 and any step until after 1.2. A side of 0 plays nothing.
    /// </summary>
    void FootStep(int side) {

        if (_root._AIC.ForwardAmount > 0) {
            if (side > 0 && _NextStep < Time.time && _NextStepRight < Time.time) {
                _root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE33_PokoStep, 0.1f,0f);
                _LastSide = side;
                _NextStepRight = Time.time + 0.4f;
                _NextStep = Time.time + 0.2f;
            } else if (side < 0 && _NextStep < Time.time && _NextStepLeft < Time.time) {
                _root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE33_PokoStep, 0.1f,0f);
                _LastSide = side;
                _NextStepLeft = Time.time + 0.4f;
                _NextStep = Time.time + 0.2f;
            }
        }
    }
    void HipStep() {
            _root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE32_HipStep,0f,0f);
    }
    void TransStep() {
            _root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE31_step,0,0);
    }
}

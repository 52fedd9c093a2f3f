/*
 * Plays frame animations on the attached UISprite, swapping atlases per clip and falling back to a
 * looping idle clip after a one-shot clip ends. Start gets the components and starts the idle
 * loop. PlayAnimation sets speed, sound and atlas, and Update uses aniFlag to fire the SetCallback
 * callback once a clip stops.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game {
    public class RecruitAnimation : MonoBehaviour {
		UISprite sprite;
		UISpriteAnimation spriteAnimation;
		System.Action callback;
		bool aniFlag;
        static Dictionary<string, string> dic = new Dictionary<string, string> {
            {"0zmxdh","RecruitAni0" },
            {"1zmxdhdz","RecruitAni1" },
            {"2zmxdhdz","RecruitAni2" },
            {"3zmxdhdz","RecruitAni3" },
            {"4zmxdhdz","RecruitAni4" }
        };

        // Use this for initialization
        void Start() {
			sprite = this.GetComponent<UISprite>();
			spriteAnimation = this.GetComponent<UISpriteAnimation>();
			PlayAnimation("0zmxdh",true);
        }

        // Update is called once per frame
        void Update() {
			// A looping idle clip keeps isPlaying true, so this fires only after a non-looping
			// clip stops. The flag is cleared before the callback so it runs once.
			if( aniFlag && !spriteAnimation.isPlaying && callback != null) {
				aniFlag = false;
				callback();
				PlayAnimation("0zmxdh",true);
			}
        }

		public bool isPlayingRecruitAnimation() {
			// True only while a clip is playing on an atlas other than the idle one.
			return spriteAnimation.isPlaying && sprite.atlas != null && sprite.atlas.name != "RecruitAni0";
		}

		public void SetCallback(System.Action cb) {
			callback = cb;
		}

		public void PlayAnimation(string name, bool loop = false) {
            // Names not in the table are ignored. The idle clip runs at 10 fps and every other
            // clip at 15.
            if (dic.ContainsKey(name)) {
                spriteAnimation.framesPerSecond = name == "0zmxdh" ? 10 : 15;
                switch (name) {
                    case "1zmxdhdz":
                    case "3zmxdhdz":
                        AudioManager.PlaySound("chou1", 1);
                        break;
                    case "2zmxdhdz":
                        AudioManager.PlaySound("chou3", 1);
                        break;
                    case "4zmxdhdz":
                        AudioManager.PlaySound("chou2", 1);
                        break;
                }
				aniFlag = true;
				// The atlas is loaded only when the current one differs. A sprite with no atlas is
				// left without one.
				if( sprite.atlas != null && sprite.atlas.name != dic[name] ) {
					var atlas = Resources.Load<UIAtlas>("NGUIAtlases/" + dic[name]);
					sprite.atlas = atlas;
				}
                spriteAnimation.loop = loop;
				spriteAnimation.namePrefix = name;
				spriteAnimation.ResetToBeginning();
            }
		}
	}
}

/*
 * Shows a recruited hero's details behind a fade through a mask sprite. Show stores the server
 * array in the static _data, and InstantiateView builds the view. The view's callback parses the
 * hero and price, fills the detail panel and labels, then plays the reveal. Back closes the window
 * and reopens the recruit list when RecruitCtrl.ctrl exists, while re-choose broadcasts for the
 * recruit result window with the model's type and resource type.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
    public class MemberDetailXCtrl : CtrlBase<MemberDetailXModel, MemberDetailXCtrl>, ICtrlBase
    {
        private UIButton backButton;
        private UIButton reChooseButton;
        private MemberDetail memberDetailCon;
        private UILabel wordsLabel;
        private UILabel priceLabel;
        private bool ani = false;
        private GameObject maskSprite2;
        /// <summary>
        /// Static because InstantiateView takes no argument; calling it again without Show reuses
        /// the last array.
        /// </summary>
        private static JArray _data;

        private void Start()
        {
            
        }

        private void Update()
        {
            
        }

        protected override void InitLinks()
        {
            backButton = GetChildUIButton("BackButton");
            reChooseButton = GetChildUIButton("ReChooseButton");
            wordsLabel = GetChildUILabel("WordsLabel");
			maskSprite2 = GetChild ("MaskSprite2");

            priceLabel = NGUIUtility.GetChildUILabel(reChooseButton.gameObject, "PericLabel");
            memberDetailCon = GetChildComponent<MemberDetail>("MemberDetail");
        }

        protected override void InitEventListeners()
        {
            EventDelegate.Add(backButton.onClick, OnBackClick);
            EventDelegate.Add(reChooseButton.onClick, OnReChooseButton);
        }

        private void OnReChooseButton()
        {
            Messenger.Broadcast<int, int>(NotifyTypes.OpenRecruitResultWindow, MemberDetailXModel.iType, MemberDetailXModel.iResourceType);
        }

        

        private void OnBackClick()
        {
            SlideOut();
            // Broadcast after SlideOut has already closed the window.
            Messenger.Broadcast(NotifyTypes.BackBtnGuideCallback);
        }

        public void UpdateData(JArray data)
        {
            // data[0][0] is itself an array whose first two entries are the two arrays HeroModule
            // is built from; data[1] is the price.
            JArray herodata = (JArray)data[0][0];
            model.heroData = new HeroModule((JArray)herodata[0], (JArray)herodata[1]);
            model.price = (int)data[1];
        }

        public void RefreshView()
        {
            HeroModule heroData = model.heroData;
            memberDetailCon.RefreshView(heroData, WindowType.Recruit);
			wordsLabel.text = heroData.sRecruitDesc;
            // Text is the price followed directly by the resource's name from the mapping entry
            // keyed by iResourceType, then a slash and the localized "ci" string.
            priceLabel.text = model.price + Mapping.GetMapping(Mapping.XmlFile.Mapping, "resources/resource",
                                  MemberDetailXModel.iResourceType.ToString(),true).Attributes["name"].Value + "/" + Localization.Get("ci");
            TypewriterEffect typewriter = wordsLabel.GetComponent<TypewriterEffect>();
            // Restarts the typing effect for the new description only when it is not already
            // running.
            if (!typewriter.isActive) {
                typewriter.ResetToBeginning();
            }
        }

        public static void Show(JArray data)
        {
            _data = data;
            InstantiateView();
        }

        public static void InstantiateView()
        {
            System.Action<GameObject> action = (window) => {
                var ctrl = window.GetComponent<MemberDetailXCtrl>();
                ctrl.UpdateData(_data);
                ctrl.RefreshView();
                ctrl.PlayColorAnimation();
            };
			InstantiateView("Views/MemberDetailXView/MemberDetailXView", action,null);
        }

        public void SlideOut()
        {
            if (RecruitCtrl.ctrl != null)
                Messenger.Broadcast(NotifyTypes.OpenRecruitListWindow);
            Close();
        }

        private void PlayColorAnimation()
        {
            NGUITools.BringForward(gameObject);
            // Every child except MaskPanel is hidden while the mask fades in over 0.5 seconds;
            // MaskPanel is kept active at depth 24.
            SetVisible(false);
            UISprite sp = maskSprite2.GetComponent<UISprite>();
            sp.alpha = 0;
            DOTween.To(() => sp.alpha, (a) => sp.alpha = a, 1, 0.5f).OnComplete(() =>
                {
                    SetVisible(true);
                    // Anchors are refreshed a frame after the children reactivate. The mask then
                    // fades back out over another 0.5 seconds, one second in all.
                    StartCoroutine(RefreshAnchors());
                    DOTween.To(() => sp.alpha, (a) => sp.alpha = a, 0, 0.5f).OnComplete(() =>
                        {
                            maskSprite2.gameObject.SetActive(false);
                            Messenger.Broadcast(NotifyTypes.OnRecruitDetailShow);
                            // Cleared only once the fade-out has finished.
                            RecruitModel.isRequesting = false;
                        });
                });
        }

        private void SetVisible(bool show)
        {
            // Iterates direct children only; MaskPanel is switched on whatever show is.
            foreach (Transform t in transform) {
                if (t.name == "MaskPanel") {
                    t.GetComponent<UIPanel>().depth = 24;
                    t.gameObject.SetActive(true);
                } else {
                    t.gameObject.SetActive(show);
                }
            }
        }

        private System.Collections.IEnumerator RefreshAnchors()
        {
            // Waits one frame so the reactivated children are laid out before the table
            // repositions and the scroll view resets.
            yield return null;
            memberDetailCon.table.Reposition();
            memberDetailCon.scrolView.ResetPosition();
        }


        /// <summary>
        /// These explicit interface members forward to the base class's DestoryWindow and Id.
        /// </summary>
        void ICtrlBase.DestoryWindow()
        {
            DestoryWindow();
        }

        string ICtrlBase.Id
        {
            get { return Id; }
        }
    }
}

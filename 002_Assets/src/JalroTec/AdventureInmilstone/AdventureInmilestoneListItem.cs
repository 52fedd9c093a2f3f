/*
 * Draws one row of the AdventureInmilestone list. The list calls OnSetItemData with an
 * AdventureInmilestoneItemModel, which is stored and then drawn. Hero drops show a 2D portrait
 * over a background sprite looked up by quality, while other drops show an icon and count. Each
 * row also shows its title and progress, and shows its receive button only when IsOver is set.
 */
using Game;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game
{
/// <summary>
/// 历程碑 item
/// </summary>
    class AdventureInmilestoneItemHandler : BaseListItem
    {
        private AdventureInmilestoneItemModel model;
        private UISprite ItemPrefab;
        private UISprite IconSprite;
        private UI2DSprite roleSprite;
        private UISprite roleBgSprite;
        private UILabel NumberLabel;
        private UILabel titleLabel;
        private UILabel proLabel;
        private UIButton receivBtn;

        void Awake()
        {
            ItemPrefab = NGUIUtility.GetChildUISprite(gameObject, "ItemPrefab");
            IconSprite = NGUIUtility.GetChildUISprite(gameObject, "IconSprite");

            roleBgSprite = NGUIUtility.GetChildUISprite(gameObject, "roleBg");
            roleSprite = NGUIUtility.GetChildComponent<UI2DSprite>(gameObject, "roleSprite");

            NumberLabel = NGUIUtility.GetChildUILabel(gameObject, "NumberLabel");

            titleLabel = NGUIUtility.GetChildUILabel(gameObject, "titleLabel");
            proLabel = NGUIUtility.GetChildUILabel(gameObject, "proLabel");
            receivBtn = NGUIUtility.GetChildUIButton(gameObject, "receivBtn");
            // Child lookups and the click subscription happen once, in Awake, so rows reused by
            // the list keep a single handler.
            UIEventListener.Get(receivBtn.gameObject).onClick += OnClick;
        }

        private void OnClick(GameObject e)
        {
            // The reward request is posted with the row's Id only when IsOver is set, the same
            // condition that shows the button.
            if (model.IsOver)
            {
                NetWork.Post(Modules.ReceiveAdventureInmilestoneRewards, new JArray(model.Id));
            }
        }

        public override void OnSetItemData(int index, object obj)
        {
            base.OnSetItemData(index, obj);
            updateData(index, obj);
            refreshView();
        }

        private void updateData(int index, object obj)
        {
            // The object must be an AdventureInmilestoneItemModel; any other type makes the cast
            // throw.
            model = (AdventureInmilestoneItemModel) obj;
        }
        private void refreshView()
        {
            if (model.Drop.dropType == DropType.Hero)
            {
                roleBgSprite.gameObject.SetActive(true);
                ItemPrefab.gameObject.SetActive(false);
                // The portrait is drawn at twice its size on x and y, with z left at 1.
                Statics.Set2DSpriteToUI2DSprite(roleSprite, model.Drop.sIconId, new Vector3(2f, 2f, 1f));
                roleBgSprite.spriteName =
                    Mapping.GetMapping(Mapping.XmlFile.Mapping, "qualities/quality", model.Drop.iQuality.ToString(), true)
                        .Attributes["sprite"].Value;
            }
            else
            {
                roleBgSprite.gameObject.SetActive(false);
                ItemPrefab.gameObject.SetActive(true);
                Statics.SetIconIdToUISprite(IconSprite, model.Drop.sIconId);
                NumberLabel.text = model.Drop.iCount.ToString();
            }
            titleLabel.text = model.Title;
            // Progress is shown as current over maximum; for example, Current 3 and Max 10 shows
            // 3/10.
            proLabel.text = string.Format("{0}/{1}",model.Current,model.Max);
            receivBtn.gameObject.SetActive(model.IsOver);
        }
    }
}

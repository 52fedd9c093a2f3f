/*
 * Holds an item's icon id and count and writes them into the child NumberLabel and IconSprite
 * widgets; UpdateData must run before RefreshView, which reads only the stored values.
 */
using UnityEngine; 
 
namespace Game 
{ 
    public class ItemPrefab : UIMerthodExtension 
    { 
        string _sIconId; 
        int _iNumber; 
        public ItemPrefab() 
        { 

        } 
        void Start() 
        { 
        } 
        void Update() 
        { 
        } 
 
        public void UpdateData( string sIconId , int iNumber ){ 
            _sIconId = sIconId; 
            _iNumber = iNumber; 
        } 
 
        /// <summary>
        /// Both child widgets are found by name on every call.
        /// </summary>
        public void RefreshView(){ 
            UILabel goNumberLabel = NGUIUtility.GetChildUILabel(gameObject , "NumberLabel" ); 
            UISprite goIconSprite = NGUIUtility.GetChildUISprite(gameObject , "IconSprite" ); 
            goNumberLabel.text = _iNumber.ToString(); 
            Statics.SetIconIdToUISprite( goIconSprite , _sIconId , false ); 
        } 
    } 
} 

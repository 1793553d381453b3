using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Elvevan.HM4.QuestSystem;

// 메인퀘스트 객체
namespace Elvevan.HM4 {
    public class MainQuest : Quest
    {
        public string charName; // 캐릭터 이름
        public string descriptionText; // 퀘스트 설명
        public string completeText; // 퀘스트 완료 설명
        public int skipGem; // 퀘스트 스킵 비용
        /// <summary>
        /// Only number and name get set; text fields stay null and skipGem zero.
        /// </summary>
        public MainQuest(int no, string questName) : base(no, questName)
        {

        }
    }
}

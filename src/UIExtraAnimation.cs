/*
 * Adds the extra effect for mark_for_action symbols during a spin. On spin start it counts the
 * matching marks that GetMarksResult reports for each reel, decides whether enough are present,
 * and lengthens the rotation of later reels. As each reel stops, it plays a sound and animates the
 * matching sprites, and on full stop it animates them again when more than two marks landed. The
 * other two handlers read state set in OnSpinEvent, so the spin event must come first.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIExtraAnimation : MonoBehaviour
{
    public UISlotController slotController;
    public EExtraMarkType mark_for_action = EExtraMarkType.bonus;

    private bool canAnimate = false;

    private int marksCount = 0;

    /// <summary>
    /// Holds one reel index per matching mark, so a reel with two marks appears twice; its Count
    /// always equals marksCount.
    /// </summary>
    private List<int> marksOnBarabans = new List<int>();

    private int minBarabanId = 0; //номер барабана с индекса которого начинается анимация

    void Start()
    {
        UIBaraban.OnBarababanStop += OnBarababanStop;
        UISlotController.OnSpinEvent += OnSpinEvent;
        UISlotController.OnStopEvent += OnStopEvent;
    }

    private void OnSpinEvent()
    {
        canAnimate = false;
        marksCount = 0;
        // A new list each spin keeps marks from the previous spin from carrying over.
        marksOnBarabans = new List<int>();

        //посчитать кол-во маркеров на барабанах
        for (int i = 0; i < slotController.barabans.Length; i++)
        {
            var bar = slotController.barabans[i];
            List<MarkInfo> markInfos = bar.GetMarksResult();
            markInfos.ForEach((mark) => {
                if (mark.markType == mark_for_action)
                {
                    marksCount++;
                    marksOnBarabans.Add(i);
                }
            });
        }

        canAnimate = marksCount >= 2;
        if (canAnimate)
        {
            marksOnBarabans.Sort();
            // The start defaults to the highest marked reel, or to the third mark's reel when
            // there are three or more; e.g. with five reels and marks on 0 and 2 the start is 2,
            // the +1 below makes it 3, reels 3 and 4 spin longer and the sound plays as reel 2
            // stops.
            minBarabanId = marksOnBarabans[marksOnBarabans.Count - 1];

            //мигать надо начиная с третьего или с первого барабана в коде нумерация с нуля
            if (marksOnBarabans.Count >= 3)
                minBarabanId = marksOnBarabans[2];

            // When the chosen reel is the last one, there is no later reel to lengthen, so the
            // effect is dropped for this spin.
            if (minBarabanId == slotController.barabans.Length - 1)
            {
                canAnimate = false;
                return;
            }
            else
            {
                // With exactly two marks the effect begins one reel after the highest marked reel;
                // with three or more it begins on the third mark's reel itself, e.g. marks on 0, 1
                // and 3 of five reels give 3.
                minBarabanId += (marksCount == 2) ? 1 : 0;
            }
            
			//анимация сворачивания и разворачивания пол барабана
			for (int i = 0; i < slotController.barabans.Length; i++)
				if (i >= minBarabanId)
					slotController.barabans[i].PrologRotation(2.2f);
        }
    }

    private void OnBarababanStop(UIBaraban baraban)
    {
        //играет перед последним барабаном если есть анимация 
        if (canAnimate && baraban.id == (minBarabanId - 1))
        {
            // Plays once, on the reel just before the first lengthened one; with minBarabanId 3
            // that is reel 2.
            SoundManager.PlayFX("bonus_rotation", true, 1f, 0.6f);
        }
        
        // Contains checks reel ids, so a reel listed twice still runs this once per stop,
        // animating each matching sprite on it.
        if (canAnimate && marksOnBarabans.Contains(baraban.id))
        {
            var sprites = baraban.GetSpritesResult();
            foreach (var sprite in sprites)
            {
                if (sprite.markInfo.markType == mark_for_action)
                    sprite.AnimateExtra();
            }
        }
    }

    private void OnStopEvent()
    {
        //анимация маркера одного из маркеров если барабанов с обычными маркерами больше двух
        if(marksCount > 2)
        {
            // Runs only when three or more matching marks were counted, and animates every
            // matching sprite on all reels, including those already animated as their reels
            // stopped.
            for (int j = 0; j < slotController.barabans.Length; j++)
            {
                var sprites = slotController.barabans[j].GetSpritesResult();
                foreach (var sprite in sprites)
                {
                    if (sprite.markInfo.markType == mark_for_action)
                        sprite.AnimateExtra();
                }
            }
        }
    }

    private void OnDestroy()
    {
        UIBaraban.OnBarababanStop -= OnBarababanStop;
        UISlotController.OnSpinEvent -= OnSpinEvent;
        UISlotController.OnStopEvent -= OnStopEvent;
    }
}

/*
 * Plays the end-of-heist summary. Each stolen item pops out of the backpack in turn, then money,
 * reputation and heat each appear and count up from zero with a counting sound. All of it runs in
 * one coroutine started by ShowResume. The button first skips that coroutine through
 * InterruptAnimations, which writes the final numbers at once, and on a later press calls
 * HeistGame.CloseMissionResume. resumeFinished is the switch between those two button behaviours.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace HouseScene
{
    public class HeistResume : MonoBehaviour
    {
        /// <summary>
        /// Seconds each item stays up before fading. The last item stays three times as long.
        /// </summary>
        readonly static float TIME_PER_ITEM = 0.8f;
        readonly static float MAX_TIME_DIGIT_COUNT_SEC = 3.0f;
        readonly static float COUNT_INTERVAL_SEC = 0.01f;
        /// <summary>
        /// With 3 seconds split into 0.01-second steps, this is 300. Totals above it count by
        /// interpolation over about 3 seconds instead of in steps of 2.
        /// </summary>
        readonly static float MAX_DIGITS = MAX_TIME_DIGIT_COUNT_SEC / COUNT_INTERVAL_SEC; // Maximum number of digits in an Xsec counter

        public Text night;

        // Total
        public Text total;
        public Text totalValue;

        // Reputation
        public Text reputation;
        public Text reputationValue;

        // Heat
        public Text heat;
        public Text heatValue;

        //Text under the images
        public Text totalLabel;
        public Text reputationLabel;
        public Text heatLabel;

        public GameObject coin;
        public GameObject star;
        public GameObject thermometer;

        public GameObject backpack;

        public GameObject buttonContinue;

        Pickable [] items;
        /// <summary>
        /// Kept as a field so that InterruptAnimations can hide whichever item is mid-animation.
        /// </summary>
        ResumeItem resumeItem; // Currently used item (saved to allow interruption)
        int moneyEarned;
        int reputationEarned;
        int heatGained;
        bool resumeFinished;

        /// <summary>
        /// The handle for the current counting sound, stored so that both the coroutine and
        /// InterruptAnimations can stop it.
        /// </summary>
        AudioSource soundDigitalCount;

        void Start(){
            totalLabel.text = Local.Instance.Value("total") +":";
            reputationLabel.text = Local.Instance.Value("reputation") +":";
            heatLabel.text = Local.Instance.Value("heat") +":";
        }

        public void ShowResume(Pickable [] items, 
            int moneyEarned,
            int reputationEarned,
            float heatGainedSecs)
        {          
            SoundManager.Instance.StopAll();
            // The button starts labelled as skip. It changes to continue once the animation ends
            // or is interrupted.
            buttonContinue.GetComponentInChildren<Text>().text = Local.Instance.Value("skip");
            this.items = items;
            this.moneyEarned = moneyEarned;
            this.reputationEarned = reputationEarned;
            // Heat arrives in raw units and is shown as a percentage of GameRules.MAX_HEAT,
            // rounded up. For example, 12.5 gained against a maximum of 50 shows 25%.
            heatGained = Mathf.CeilToInt(100.0f * heatGainedSecs / GameRules.MAX_HEAT);
            StartCoroutine(ShowResumeCoroutine());
        }

        void Update()
        {
         
        }

        public void SetNight(int value){
            night.text = Local.Instance.Value("night") + " " + value;
            // this is purely aesthetical, NOT from the GameData
            night.transform.GetChild(0).GetComponent<Text>().text = night.text;
        }

        
        public void ShowTotal(){
            total.gameObject.SetActive(true);
            coin.SetActive(true);
        } 

        public void ShowReputation(){
            reputation.gameObject.SetActive(true);
            star.SetActive(true);
        } 

        public void ShowHeat(){
            heat.gameObject.SetActive(true);
            thermometer.SetActive(true);
        }

        public void SetTotalValue(int value)
            {   
                totalValue.text = "+ " + value;
            }

        public void SetReputationValue(int value){
            reputationValue.text = "+ " + value;
        }
            
        public void SetHeatValue(int value)
            {   
                heatValue.text = "+ " + value + "%";
            }

        public void ButtonContinuePressed()
        {
            SoundManager.Instance.PlayFx("click");
            
            // While the animation runs, the first press only skips it. The cast assumes the active
            // BaseGame is a HeistGame.
            if (resumeFinished)
            {
               ((HeistGame)BaseGame.Instance).CloseMissionResume();
            }
            else
            {
                InterruptAnimations();
                buttonContinue.GetComponentInChildren<Text>().text = Local.Instance.Value("continue");
            }
           
        }

        /// <summary>
        /// The new item starts at the backpack's position and is parented to this panel at sibling
        /// index 1, so later siblings draw over it.
        /// </summary>
        public ResumeItem CreateResumeItem(Pickable it, ResumeItem resumeItemPrefab)
        {    
            if (it != null)
            {    
                ResumeItem resumeItem = Instantiate<ResumeItem>(resumeItemPrefab);
               
                resumeItem.transform.SetParent(transform);
                resumeItem.transform.SetSiblingIndex(1);
                resumeItem.transform.position = backpack.transform.position;

                // Values that are diamonds or gold plate should not have the value in digits
                // showed up
                 bool isUnique = 
                    it.GetComponent<Item>().value == Pickable.Value.UNIQUE ||
                    it.GetComponent<Item>().value == Pickable.Value.FINAL_PRIZE;

                resumeItem.SetValue(it.realValue, isUnique);
                resumeItem.SetSprite(it.Sprite);

                return resumeItem;
            }
            return null;
        }

        public void TriggerBackpackStretch()
        {
           // ShowResumeCoroutine follows this trigger with a 0.4-second wait before popping the
           // item.
           GetComponent<Animator>().SetTrigger("jump");
        }

        public void InterruptAnimations()
            {
                // Stopping all coroutines ends ShowResumeCoroutine wherever it is. Every value is
                // then set directly to its final figure.
                StopAllCoroutines();
                SoundManager.Instance.Stop(soundDigitalCount);
                if (resumeItem)
                {
                    resumeItem.gameObject.SetActive(false);
                    
                }

                // Force Results
                SetTotalValue(moneyEarned);
                ShowTotal();
                SetReputationValue(reputationEarned);
                ShowReputation();
                SetHeatValue(heatGained);
                ShowHeat();

                // Enable continue
                resumeFinished = true;
            }

        /// <summary>
        /// Runs the whole summary in sequence unless InterruptAnimations stops it. Items appear in
        /// the order given, which EvaluateMission sorts by ascending value.
        /// </summary>
        IEnumerator ShowResumeCoroutine()
        {
            // Show night
            SetNight(Persistence.GameData.night+1);

            // load prefab
            ResumeItem resumeItemPrefab = 
                                    Resources.Load<ResumeItem>("Prefabs/GUI/ResumeItem");

            // For each item, trigger item move and update total counter
            int i=0;
            foreach(Pickable it in items)
            {
                // Trigger basket stretch
                TriggerBackpackStretch();
                yield return new WaitForSeconds(0.4f); // Wait until the basket is up

                //  Spawn itemResume in backpack
                SoundManager.Instance.PlayFxRandomPitched("pop");
                resumeItem = CreateResumeItem(it, resumeItemPrefab);

                // The last item gets 3 × 0.8 = 2.4 seconds instead of 0.8 before it fades.
                if(i==items.Length-1){ // last item
                    yield return new WaitForSeconds(TIME_PER_ITEM * 3.0f);
                }else{
                    yield return new WaitForSeconds(TIME_PER_ITEM);
                }
                
                // Fading is left to the item's own animator, and the loop does not wait for it to
                // finish.
                resumeItem.GetComponent<Animator>().SetTrigger("FadeOut");
                i++;
            }

            yield return new WaitForSeconds(0.25f);

              // Show and count money
            SetTotalValue(0);
            SoundManager.Instance.PlayFx("pop");
            ShowTotal();

            yield return new WaitForSeconds(0.25f);

            //using float so incremental counting is more accurate (avoid integer precision problems)
            i = 0;

            // Count all the money
    
            soundDigitalCount = SoundManager.Instance.PlayFx("digital_count", 0.5f);
             float time = 0.0f;       

            // The loop runs zero times when nothing was earned. Up to 300 coins, it steps by 2
            // each 0.01 seconds or more; for example, 51 coins stop at 52 after 26 steps. Above
            // 300, Lerp clamps and reaches the total once accumulated frame time hits 3 seconds.
            while (i < moneyEarned){
                time += Time.deltaTime;
                if(moneyEarned > MAX_DIGITS){ // if is too many digits
                    i = (int)Mathf.Lerp(0, moneyEarned, time/ MAX_TIME_DIGIT_COUNT_SEC);
                }else {                                   
                    i +=2;
                }

                SetTotalValue(i);
                yield return new WaitForSeconds(COUNT_INTERVAL_SEC);
            }            
           
            SoundManager.Instance.Stop(soundDigitalCount);
            // This corrects any overshoot from stepping by 2.
            SetTotalValue(moneyEarned);

            yield return new WaitForSeconds(0.25f);

              // Show and count rep
            SoundManager.Instance.PlayFx("pop");
            SetReputationValue(0);
            ShowReputation();

            yield return new WaitForSeconds(0.25f);

            i = 0;
            // Count reputation
            soundDigitalCount = SoundManager.Instance.PlayFx("digital_count", 0.5f);
              time = 0.0f;

            // Reputation uses the same counting rule as money, and the line after the loop fixes
            // the final figure the same way.
            while (i < reputationEarned)
            {
                time += Time.deltaTime;

                if (reputationEarned > MAX_DIGITS){ // if is too many digits
                    i = (int)Mathf.Lerp(0, reputationEarned, time / MAX_TIME_DIGIT_COUNT_SEC);
                }else{
                    i += 2;
                }
                SetReputationValue(i);
                yield return new WaitForSeconds(COUNT_INTERVAL_SEC);
            }

            SoundManager.Instance.Stop(soundDigitalCount);
            SetReputationValue(reputationEarned);

            yield return new WaitForSeconds(0.25f);

            // Show and count heat
            SoundManager.Instance.PlayFx("pop");
            SetHeatValue(0);
            ShowHeat();

            yield return new WaitForSeconds(0.25f);

             i = 0;
            // Count heat
            soundDigitalCount = SoundManager.Instance.PlayFx("digital_count", 0.5f);
            // Heat counts up by 1 per frame, so 25% takes 25 frames.
            while (i < heatGained)
            {
                i++;
                SetHeatValue(i);
                yield return null;
            }
           
            SoundManager.Instance.Stop(soundDigitalCount);
            SetHeatValue(heatGained);

            // Enable continue
            resumeFinished = true;
            // With resumeFinished now set, the next press of the button closes the summary.
            buttonContinue.GetComponentInChildren<Text>().text = Local.Instance.Value("continue");
        }



    }
}

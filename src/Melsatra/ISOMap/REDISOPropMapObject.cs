/*
 * Shows a map prop whose sprite changes by season, using two stacked sprite renderers: the first
 * takes the new sprite and the second keeps the old one so it can be faded or shrunk away.
 * AssignSeasonalSprites fills an eight-slot sprite table from a dictionary, picks the transition
 * style and resets both renderers. SetSeason reads that table and style to build a DOTween
 * sequence. AnimateRemove squashes and fades the prop, then hands the game object back to the map
 * manager's cache.
 */
using DG.Tweening;
using RED.Models;
using RED.Service;
using System.Collections.Generic;
using UnityEngine;

namespace Melsatra.ISOMap
{
    public class REDISOPropMapObject : REDISOTileMapObject, ISeasonalObject
    {
        /// <summary>
        /// Durations are frame counts times this value; for example, 15 frames is 15 × 0.031666666
        /// ≈ 0.475 s.
        /// </summary>
        public const float FRAME_SEC = 0.031666666f;

        public Sprite[] SeasonSprites;

        /// <summary>
        /// Set by AssignSeasonalSprites when nameFormat contains "hill"; it selects a plain
        /// cross-fade instead of the scale pop-in.
        /// </summary>
        private bool _isFadeAnimation;

        public void SetSeason(Season.SeasonEnum season, float delay, bool isAnimate = true)
        {
            var spriteRenderer1 = SpriteRenderers[0];
            var spriteRenderer2 = SpriteRenderers[1];

            // A season index past the end of the table does nothing; with 8 slots, an index of 8
            // is skipped.
            if ((int)season < SeasonSprites.Length)
            {
                var seq = DOTween.Sequence();
                spriteRenderer1.color = Color.white;
                spriteRenderer2.color = Color.white;

                if (_isFadeAnimation)
                {
                    // The old sprite moves to the second renderer before the first renderer gets
                    // the new one, so the fade-out always shows what was there before.
                    spriteRenderer2.sprite = spriteRenderer1.sprite;
                    spriteRenderer1.sprite = SeasonSprites[(int)season];
                    seq.Insert(delay, spriteRenderer2.DOFade(0f, 0.5f));
                    seq.Play();
                }
                else
                {
                    spriteRenderer2.sprite = spriteRenderer1.sprite;
                    spriteRenderer1.sprite = SeasonSprites[(int)season];
                    spriteRenderer2.transform.localScale = spriteRenderer1.transform.localScale;
                    // The new sprite starts at zero scale so that it can grow in.
                    spriteRenderer1.transform.localScale = Vector3.zero;

                    // Timeline after delay: the old sprite shrinks and fades over frames 0–15. The
                    // new sprite stretches to 1 by 1.2 over frames 5–20, squashes to 1.1 by 0.9
                    // over frames 20–24, and settles at 1 over frames 24–27.
                    seq.Insert(delay, spriteRenderer2.transform.DOScale(0f, 15.0f * FRAME_SEC));
                    seq.Insert(delay, spriteRenderer2.DOFade(0f, 15.0f * FRAME_SEC));
                    seq.Insert(delay + 5.0f * FRAME_SEC, spriteRenderer1.DOFade(1f, 15.0f * FRAME_SEC));
                    seq.Insert(delay + 5.0f * FRAME_SEC, spriteRenderer1.transform.DOScale(new Vector3(1f, 1.2f, 1f), 15.0f * FRAME_SEC));
                    seq.Insert(delay + 20.0f * FRAME_SEC, spriteRenderer1.transform.DOScale(new Vector3(1.1f, 0.9f, 1f), 4.0f * FRAME_SEC));
                    seq.Insert(delay + 24.0f * FRAME_SEC, spriteRenderer1.transform.DOScale(new Vector3(1f, 1f, 1f), 3.0f * FRAME_SEC));
                    seq.Play();
                }

                // Kill(true) completes the sequence at once, so every tween jumps to its end value
                // and the switch is instant.
                if (!isAnimate)
                    seq.Kill(true);
            }
        }

        public void AssignSeasonalSprites(Dictionary<string, Sprite> spriteDictionary, string nameFormat)
        {
            // An existing array of eight or more slots is kept, so a slot whose key is missing
            // keeps its earlier sprite.
            if (SeasonSprites == null || SeasonSprites.Length < 8)
                SeasonSprites = new Sprite[8];

            for (int i = (int)Season.SeasonEnum.Spring; i <= 7; i++)
            {
                // The season's sprite name fills the {0} placeholder in nameFormat. A missing key
                // is logged at level 1 and its slot is skipped.
                var spriteKey = string.Format(nameFormat, Season.SeasonSpriteNames[i]);
                if (spriteDictionary.ContainsKey(spriteKey) == false)
                {
                    LogService.LogError(string.Format("Failed to find sprite for {0}", spriteKey), 1);
                    continue;
                }

                SeasonSprites[i] = spriteDictionary[spriteKey];
            }

            _isFadeAnimation = nameFormat.Contains("hill");

            SpriteRenderers[0].color = Color.white;
            SpriteRenderers[1].color = Color.white;
            SpriteRenderers[1].transform.localScale = Vector3.one;

            // The fade style shows both renderers at full scale. The pop style hides both at zero
            // scale until SetSeason grows one in.
            if (_isFadeAnimation)
            {
                SpriteRenderers[0].transform.localScale = Vector3.one;
                SpriteRenderers[1].transform.localScale = Vector3.one;
            }
            else
            {
                SpriteRenderers[0].transform.localScale = Vector3.zero;
                SpriteRenderers[1].transform.localScale = Vector3.zero;
            }

            // Both renderers start on the slot 0 sprite.
            SpriteRenderers[0].sprite = SeasonSprites[0];
            SpriteRenderers[1].sprite = SeasonSprites[0];
        }

        public void RemoveProp()
        {
            SpriteRenderers[0].sprite = null;
            SpriteRenderers[1].sprite = null;
        }

        public override void AnimateRemove()
        {
            base.AnimateRemove();

            var seq = DOTween.Sequence();
            // The steps run one after another: stretch thin, squash flat, then fade. Each takes 5
            // frames, about 0.475 s in total.
            seq.Append(SpriteRenderers[0].transform.DOScale(new Vector3(0.63f, 1.2f, 1f), 5.0f * FRAME_SEC));
            seq.Append(SpriteRenderers[0].transform.DOScale(new Vector3(0.94f, 0.33f, 1f), 5.0f * FRAME_SEC));
            seq.Append(SpriteRenderers[0].DOFade(0f, 5.0f * FRAME_SEC));
            // _mapManager must already be set through SetMapManager, or this callback fails.
            seq.OnComplete(() => _mapManager.CacheProp(gameObject));
            seq.Play();
        }
    }
}

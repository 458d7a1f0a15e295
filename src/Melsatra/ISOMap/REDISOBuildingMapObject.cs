using System.Collections.Generic;
using DG.Tweening;
using RED.Models;
using UnityEngine;

namespace Melsatra.ISOMap
{
    /// <summary>
    /// A structure on its tile, stacked from pooled blocks: shadow, bottom, one mid floor per level,
    /// then the top. Blocks and dust come from the map manager's pools and go back to them.
    /// </summary>
    public class REDISOBuildingMapObject : REDISOTileMapObject
    {
        public const float FRAME_SEC = 0.031666666f;
        /// <summary>
        /// Height of one floor in map units; a tile is 90 x 40.
        /// </summary>
        private const float FloorHeight = 20f;
        private const float DropHeight = 60f;

        public Sprite TopSprite;
        public Sprite MidSprite1;
        public Sprite MidSprite2;
        public Sprite MidWhiteSprite1;
        public Sprite MidWhiteSprite2;
        public Sprite BottomSprite;
        public Sprite ShadowSprite;
        public int PatternType;

        private readonly List<SpriteRenderer> _floors = new List<SpriteRenderer>();
        private SpriteRenderer _shadow;
        private SpriteRenderer _bottom;
        private SpriteRenderer _top;
        private UserMapObject _userMapObject;
        private Sequence _sequence;
        private BuildingAnimationType _animationType;

        /// <summary>
        /// The map manager pools and removes objects by tile type.
        /// </summary>
        private void Awake()
        {
            TileType = TileMapObjectType.Structure;
        }

        public void AddDisposables(UserMapObject userMapObject)
        {
            _userMapObject = userMapObject;
            AddDisposable(PropertyWeakSubscription.Subscribe(userMapObject, () => userMapObject.TriggerPopulationEffect, OnPopulationEffectTriggered));
            AddDisposable(PropertyWeakSubscription.Subscribe(userMapObject, () => userMapObject.TriggerCarbonEffect, OnCarbonEffectTriggered));
            AddDisposable(PropertyWeakSubscription.Subscribe(userMapObject, () => userMapObject.TriggerTreasuryEffect, OnTreasuryEffectTriggered));
        }

        /// <summary>
        /// Rebuilds the stack at once; blocks of an earlier stack go back to the pool.
        /// </summary>
        public void SetStructureLevel(int level)
        {
            KillSequence();
            ClearBlocks();
            _shadow = AddBlock(ShadowSprite, 0f);
            _bottom = AddBlock(BottomSprite, 0f);
            for (var i = 0; i < level; i++)
            {
                _floors.Add(AddBlock(GetMidSprite(i, false), GetFloorY(i)));
            }
            _top = AddBlock(TopSprite, GetFloorY(level));
            UpdateSpriteRenderers();
        }

        /// <summary>
        /// The blocks drop in one after another from the bottom up, with dust when the bottom lands.
        /// </summary>
        public void AnimateBuildStructure(int level)
        {
            SetStructureLevel(level);
            _animationType = BuildingAnimationType.Build;
            _sequence = DOTween.Sequence();
            _shadow.color = new Color(1f, 1f, 1f, 0f);
            _sequence.Insert(0f, _shadow.DOFade(1f, 10.0f * FRAME_SEC));
            for (var i = 1; i < SpriteRenderers.Length; i++)
            {
                var block = SpriteRenderers[i];
                var y = block.transform.localPosition.y;
                var start = (i - 1) * 3.0f * FRAME_SEC;
                block.transform.localPosition = new Vector3(0f, y + DropHeight, block.transform.localPosition.z);
                block.color = new Color(1f, 1f, 1f, 0f);
                _sequence.Insert(start, block.DOFade(1f, 4.0f * FRAME_SEC));
                _sequence.Insert(start, block.transform.DOLocalMoveY(y, 8.0f * FRAME_SEC));
            }
            _sequence.InsertCallback(8.0f * FRAME_SEC, PlayDust);
            _sequence.OnComplete(OnAnimationComplete);
            _sequence.Play();
        }

        /// <summary>
        /// New floors pop in white and then take their colour while the top rises; lost floors fade
        /// out while the top sinks, and go back to the pool at the end.
        /// </summary>
        public void AnimateChangeStructureLevel(int newLevel)
        {
            KillSequence();
            _animationType = BuildingAnimationType.ChangeLevel;
            _sequence = DOTween.Sequence();
            var removedFloors = new List<SpriteRenderer>();
            for (var i = _floors.Count; i < newLevel; i++)
            {
                var floor = AddBlock(GetMidSprite(i, true), GetFloorY(i));
                _floors.Add(floor);
                floor.transform.localScale = new Vector3(1f, 0f, 1f);
                _sequence.Insert(0f, floor.transform.DOScale(Vector3.one, 5.0f * FRAME_SEC));
            }
            for (var i = _floors.Count - 1; i >= newLevel; i--)
            {
                removedFloors.Add(_floors[i]);
                _sequence.Insert(0f, _floors[i].DOFade(0f, 5.0f * FRAME_SEC));
                _floors.RemoveAt(i);
            }
            _sequence.Insert(0f, _top.transform.DOLocalMoveY(GetFloorY(_floors.Count), 5.0f * FRAME_SEC));
            _sequence.InsertCallback(0f, PlayDust);
            // The white flash holds five more frames after the floors have grown.
            _sequence.AppendInterval(5.0f * FRAME_SEC);
            _sequence.OnComplete(() =>
            {
                foreach (var floor in removedFloors)
                {
                    _mapManager.CacheBlock(floor.gameObject);
                }
                for (var i = 0; i < _floors.Count; i++)
                {
                    _floors[i].sprite = GetMidSprite(i, false);
                }
                OnAnimationComplete();
            });
            UpdateSpriteRenderers();
            _sequence.Play();
        }

        /// <summary>
        /// The stack squashes and fades from the top down; then the blocks and the building go back
        /// to their pools.
        /// </summary>
        public override void AnimateRemove()
        {
            base.AnimateRemove();
            KillSequence();
            _animationType = BuildingAnimationType.Remove;
            _sequence = DOTween.Sequence();
            for (var i = SpriteRenderers.Length - 1; i >= 0; i--)
            {
                var start = (SpriteRenderers.Length - 1 - i) * 2.0f * FRAME_SEC;
                _sequence.Insert(start, SpriteRenderers[i].transform.DOScale(new Vector3(1.1f, 0f, 1f), 5.0f * FRAME_SEC));
                _sequence.Insert(start, SpriteRenderers[i].DOFade(0f, 5.0f * FRAME_SEC));
            }
            _sequence.InsertCallback(0f, PlayDust);
            _sequence.OnComplete(() =>
            {
                OnAnimationComplete();
                ClearBlocks();
                _mapManager.CacheStructure(gameObject);
            });
            _sequence.Play();
        }

        private void OnPopulationEffectTriggered()
        {
            DisplayEffect(TextAnimation.Type.Growth, _userMapObject.TriggerPopulationEffect, null);
        }

        private void OnCarbonEffectTriggered()
        {
            DisplayEffect(TextAnimation.Type.Carbon, _userMapObject.TriggerCarbonEffect, null);
        }

        private void OnTreasuryEffectTriggered()
        {
            DisplayEffect(TextAnimation.Type.Treasury, _userMapObject.TriggerTreasuryEffect,
                _mapManager.TranslationService.GetTranslatedText(DefaultView.UITreasuryUnitKey));
        }

        /// <summary>
        /// The effect rises from the top of the building, placed relative to the map root.
        /// </summary>
        private void DisplayEffect(TextAnimation.Type type, long amount, string trailText)
        {
            var pos = transform.position - _mapManager.MapRootPosition + new Vector3(0f, GetFloorY(_floors.Count), 0f);
            _mapManager.EffectManager.DisplayTextEffect(type, amount, trailText, pos);
        }

        /// <summary>
        /// PatternType n switches between the two mid sprites every n floors; 0 keeps the first.
        /// A missing white sprite falls back to the plain one.
        /// </summary>
        private Sprite GetMidSprite(int floor, bool white)
        {
            var second = PatternType > 0 && floor / PatternType % 2 == 1;
            if (white)
            {
                var whiteSprite = second ? MidWhiteSprite2 : MidWhiteSprite1;
                if (whiteSprite != null)
                {
                    return whiteSprite;
                }
            }
            return second ? MidSprite2 : MidSprite1;
        }

        private static float GetFloorY(int floor)
        {
            return (floor + 1) * FloorHeight;
        }

        private SpriteRenderer AddBlock(Sprite sprite, float y)
        {
            var block = _mapManager.GetBlockObject();
            block.transform.SetParent(Container.transform, false);
            block.transform.localPosition = new Vector3(0f, y, 0f);
            block.transform.localScale = Vector3.one;
            block.sprite = sprite;
            block.color = Color.white;
            return block;
        }

        /// <summary>
        /// The stack is drawn back to front: shadow, bottom, floors, top.
        /// </summary>
        private void UpdateSpriteRenderers()
        {
            var renderers = new List<SpriteRenderer> { _shadow, _bottom };
            renderers.AddRange(_floors);
            renderers.Add(_top);
            SpriteRenderers = renderers.ToArray();
            UpdateAllSpriteRendererZ();
        }

        private void ClearBlocks()
        {
            if (_top == null)
            {
                return;
            }
            foreach (var block in SpriteRenderers)
            {
                _mapManager.CacheBlock(block.gameObject);
            }
            _floors.Clear();
            _shadow = null;
            _bottom = null;
            _top = null;
            SpriteRenderers = new SpriteRenderer[0];
        }

        private void PlayDust()
        {
            var dust = _mapManager.GetDustEffectObject();
            dust.transform.position = transform.position;
            dust.Play(0f);
        }

        /// <summary>
        /// A running animation jumps to its end, so its pooled blocks are settled before the next.
        /// </summary>
        private void KillSequence()
        {
            if (_animationType != BuildingAnimationType.None)
            {
                _sequence.Kill(true);
            }
        }

        private void OnAnimationComplete()
        {
            _animationType = BuildingAnimationType.None;
        }
    }
}

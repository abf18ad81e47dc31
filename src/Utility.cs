/*
 * Gathers static helpers for a Unity scene built with NGUI widgets: finding children by name or
 * numeric id, toggling components, layers and colliders, instantiating and caching prefabs,
 * loading atlases from asset bundles, driving tweens, filling sprites and labels, formatting times
 * and ranks, checking campaign windows in DataManager master data, and hashing and Base64 text.
 * Most helpers go through GetObject or Transform.Find, so a name argument is a child name or
 * slash-separated path under the given object. In the GetObject-based helpers a null or empty name
 * means the object itself. Time helpers read Unix seconds as UTC and compare against local
 * DateTime.Now.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

using static SUJDefinition;

// ユーティリティクラス.
public class Utility : MonoBehaviour
{
    //================================================================================
    // Variables
    //================================================================================

	//ランクリスト
	public enum RANK
	{
		/// <summary>
		/// Values run from 1 to 30 in groups of three per letter (minus, plain, plus), so 0 is not
		/// a rank; getRank maps each value to its display text.
		/// </summary>
		G_M = 1,
		G_N,
		G_P,
		F_M,
		F_N,
		F_P,
		E_M,
		E_N,
		E_P,
		D_M,
		D_N,
		D_P,
		C_M,
		C_N,
		C_P,
		B_M,
		B_N,
		B_P,
		A_M,
		A_N,
		A_P,
		S_M,
		S_N,
		S_P,
		SS_M,
		SS_N,
		SS_P,
		SSS_M,
		SSS_N,
		SSS_P,
	}


    //================================================================================
    // Debug functions
    //================================================================================
    public static bool isDebugBuild
    {
        get
        {
            // Mirrors Unity's flag, which is true in development builds and in the editor.
            return Debug.isDebugBuild;
        }
    }
    
    /// GameObject からコンポネントを取得する.
    public static T GetObject<T>(GameObject gobj, string name = null) where T : MonoBehaviour
    {
        // Delegates to the Transform overload, so the same name rules apply.
        return GetObject<T>(gobj.transform, name);
    }

    /// GameObject からコンポネントを取得する.
    public static T GetObject<T>(Transform trns, string name = null) where T : MonoBehaviour
    {
        // A null or empty name means the component on trns itself; otherwise the name goes to
        // Transform.Find, which takes a direct child name or a slash-separated path.
        if (string.IsNullOrEmpty(name))
        {
            return trns.GetComponent<T>();
        }

        trns = trns.Find(name);
        // Returns null when no child matches, and also when the child has no T component.
        return (trns == null) ? null : trns.GetComponent<T>();
    }

    /// GameObject から指定の名前のを持つ子階層以下を検索し GameObject を取得する.
    public static GameObject Find(GameObject gobj, int id)
    {
        // The id is formatted as a plain decimal string, so id 12 looks for a child named "12".
        return Find(gobj, id.ToString());
    }

    /// GameObject から指定の名前のを持つ子階層以下を検索し GameObject を取得する.
    public static GameObject Find(GameObject gobj, string name)
    {
        // A missing child gives null rather than an exception.
        Transform trns = gobj.transform.Find(name);
        return (trns == null) ? null : trns.gameObject;
    }

    /// GameObject から指定の名前のを持つ子階層以下を検索し GameObject を取得する.
    public static GameObject Find(Transform trns, int id)
    {
        // Same numeric-name lookup as the GameObject overload, starting from a Transform.
        return Find(trns, id.ToString());
    }

    /// GameObject から指定の名前のを持つ子階層以下を検索し GameObject を取得する.
    public static GameObject Find(Transform trns, string name)
    {
        // The parameter is reused for the found child; null when nothing matches.
        trns = trns.Find(name);
        return (trns == null) ? null : trns.gameObject;
    }

    /// GameObject を検索して表示/非表示を設定する.
    public static GameObject SetActive(GameObject gobj, string name, bool active = true)
    {
        // The named child must exist: a missing one leaves a null Transform whose gameObject
        // access throws. The child itself is returned for further use.
        gobj = gobj.transform.Find(name).gameObject;
        gobj.SetActive(active);
        return gobj;
    }

    /// GameObject を検索して表示/非表示を設定する.
    public static void SetActive(GameObject gobj, string[] names, bool active = true)
    {
        // Names are handled in order, so one missing child throws at that name and later names are
        // not processed.
        foreach (var it in names)
        {
            SetActive(gobj, it, active);
        }
    }

    /// 指定の GameObject にアタッチされいている指定のコンポネントの表示を切り替える.
    public static void SetVisible<T>(GameObject gobj, bool enabled) where T : MonoBehaviour
    {
        // The component must be present on gobj, because enabled is set on it without a null
        // check.
        T comp = GetObject<T>(gobj);
        comp.enabled = enabled;
    }

    /// 指定の GameObject にアタッチされいている指定のコンポネントの表示を切り替える.
    public static void SetVisible<T>(GameObject gobj, string name, bool enabled) where T : MonoBehaviour
    {
        // The named child and its T component must both exist for this assignment.
        T comp = GetObject<T>(gobj, name);
        comp.enabled = enabled;
    }

    /// 指定の GameObject にアタッチされいている指定のコンポネントの表示を切り替える.
    public static void SetVisible<T>(GameObject gobj, string[] names, bool enabled) where T : MonoBehaviour
    {
        foreach (string it in names)
        {
            // Each name must resolve to a T component, or the loop throws at that name.
            T comp = GetObject<T>(gobj, it);
            comp.enabled = enabled;
        }
    }

    /// 指定の GameObject のレイヤーを割り当てる（子階層すべて).
    public static void SetLayer(GameObject gobj, string name, int layer)
    {
        // A null or empty name applies the layer to gobj and its subtree; otherwise the named
        // child, which must exist, is used.
        if (!string.IsNullOrEmpty(name))
        {
            gobj = gobj.transform.Find(name).gameObject;
        }

        SetLayer(gobj, layer);
    }

    /// 指定の GameObject のレイヤーを割り当てる（子階層すべて).
    public static void SetLayer(GameObject gobj, int layer)
    {
        // A null object is ignored.
        if (gobj != null)
        {
            gobj.layer = layer;
            // Walks the direct children; any child with children of its own recurses, so the whole
            // subtree gets the layer.
            foreach (Transform trns in gobj.transform)
            {
                trns.gameObject.layer = layer;
                if (trns.childCount > 0)
                {
                    SetLayer(trns.gameObject, layer);
                }
            }
        }
    }

    /// プレハブをインスタンスして指定のオブジェクトの子階層に設定する.
    public static GameObject CreatePrefab(int id, GameObject prefab, GameObject root, int layer = -1)
    {
        // The layer argument is forwarded as given; the default -1 uses root's layer.
        return CreatePrefab(id.ToString(), prefab, root, layer);
    }

    /// プレハブをインスタンスして指定のオブジェクトの子階層に設定する.
    public static GameObject CreatePrefab(int id, GameObject prefab, GameObject root, string path, int layer = -1)
    {
        // No path is resolved here; the string overload below does the Find.
        return CreatePrefab(id.ToString(), prefab, root, path, layer);
    }

    /// プレハブをインスタンスして指定のオブジェクトの子階層に設定する.
    public static GameObject CreatePrefab(string name, GameObject prefab, GameObject root, string path, int layer = -1)
    {
        // path must name an existing child of root, since the Find result is dereferenced.
        return CreatePrefab(name, prefab, root.transform.Find(path).gameObject, layer);
    }

    /// プレハブをインスタンスして指定のオブジェクトの子階層に設定する.
    public static GameObject CreatePrefab(string name, GameObject prefab, GameObject root, int layer = -1)
    {
        Transform trns = (Instantiate(prefab) as GameObject).transform;
        if (trns == null)
        {
            return null;
        }

        // Parenting through Transform.parent keeps the world position, so local position and scale
        // are reset right after to sit at root's origin at unit scale; rotation is left as
        // instantiated.
        trns.parent = root.transform;
        trns.name = name;
        trns.localPosition = Vector3.zero;
        trns.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // The copy is activated even if the prefab was saved inactive.
        trns.gameObject.SetActive(true);

        // Layer codes: -2 keeps the prefab's own layers, -1 copies root's layer, and any other
        // value is applied to the whole new subtree. For example, root on layer 5 with the default
        // -1 puts every new object on layer 5.
        if (layer != -2)
        {
            if (layer == -1)
            {
                layer = root.layer;
            }
            SetLayer(trns.gameObject, layer);
        }

        return trns.gameObject;
    }

    /// プレハブをキャッシュする.
    /**
	 * 非表示で読み込みます。次きにインスタンスする際は、キャッシュで読み込まれた体で作成されます.
	 * @prefab : プレハブ.
	 */
    public static void CachePrefab(GameObject prefab)
    {
        // Each call adds another instance; nothing checks whether the prefab is already cached.
        Transform trns = (Instantiate(prefab) as GameObject).transform;
        if (trns != null)
        {
            // One shared parent named Prefab.Cache holds the copies. It is created on first use
            // and found by name afterwards, which works while it stays active.
            GameObject root = GameObject.Find("Prefab.Cache");
            if (root == null)
            {
                root = new GameObject("Prefab.Cache");
            }

            trns.parent = root.transform;
            // The cached copy is deactivated so it neither renders nor runs its scripts.
            trns.gameObject.SetActive(false);
        }
    }

    /// プレハブをキャッシュする.
    /**
	 * 非表示で読み込みます。次きにインスタンスする際は、キャッシュで読み込まれた体で作成されます.
	 * @prefab : プレハブ.
	 */
    public static void CachePrefab(GameObject[] prefabs)
    {
        // Each element is cached in turn, so a duplicate element gives a duplicate copy.
        foreach (var prefab in prefabs)
        {
            CachePrefab(prefab);
        }
    }

    /// アクラスパスを返却する.
    /**
	 * 返却します。
	 * @atlasPath   : アセットバンドルパス.
	 * @name		: GameObject の名前."place_info_{0}"
	 * @id          : 場所ID.
	 * @callback    : 取得したアトラスを受け取るコールバック.
	 */
    public static void GetAtlas(string path, string name, int id, Action<int, UIAtlas> callback)
    {
        // The callback runs synchronously with the same id and receives null when the load or the
        // component lookup fails.
        UIAtlas atlas = GetAtlas(path, name, id);
        callback.Invoke(id, atlas);
    }

    /// アクラスパスを返却する.
    /**
	 * 返却します。
	 * @atlasPath   : アセットバンドルパス.
	 * @name		: GameObject の名前."place_info_{0}"
	 * @id          : 場所ID.
	 * @reutrn		: アトラス.
	 */
    public static UIAtlas GetAtlas(string path, string name, int id)
    {
        // name is a format pattern filled with id, and the bundle file is path plus id padded to
        // four digits. For example, path "atlas/", name "place_info_{0}" and id 7 load object
        // place_info_7 from atlas/0007.unity3d.
        GameObject atlasGameObject = SOCAssetBundleManager.Load<GameObject>(
            string.Format(name, id), string.Format("{0}{1:D4}.unity3d", path, id));
        // Null when the object is not loaded or has no UIAtlas.
        return (atlasGameObject == null) ? null : atlasGameObject.GetComponent<UIAtlas>();
    }

    /// UI グリッドを設定する.
    public static void AttachUIGrid(GameObject scrollView, Vector2 gridSize, UIGrid.Arrangement arrang, string barName = null)
    {
        // Half a cell height. The view is moved down and the clip offset up by this same amount,
        // so the visible area stays in place while the content shifts.
        Vector3 offset = new Vector3(0.0f, (gridSize.y / 2));

        // スクロールリストを配置するオフセットを設定
        scrollView.transform.localPosition = -offset;

        // クリッピングパネルを設定
        UIPanel panel = GetObject<UIPanel>(scrollView);
        // A UIPanel must be on scrollView; it is used without a null check.
        panel.clipOffset = new Vector2(0.0f, offset.y);

        // UIパネルに子オブジェクトを等間隔で配置するようにする.
        UIGrid grid = scrollView.AddComponent<UIGrid>();
        // Cells are laid out from the top-left corner at gridSize spacing.
        grid.arrangement = arrang;
        grid.pivot = UIWidget.Pivot.TopLeft;
        grid.cellWidth = gridSize.x;
        grid.cellHeight = gridSize.y;
        grid.keepWithinPanel = true;

        // スクロールバーを設定する.
        if (!string.IsNullOrEmpty(barName))
        {
            // Counts all direct children of the scroll view at this moment, so this must run after
            // the items are added.
            int size = scrollView.transform.childCount;
            UIScrollBar scrollBar = GetObject<UIScrollBar>(scrollView, barName);
            scrollBar.value = 0.0f;
            if (arrang == UIGrid.Arrangement.Horizontal)
            {
                // Bar size is the visible extent over the total content extent, clamped to 0..1.
                // For example, a 600-wide clip region over 10 cells of 100 gives 0.6. With no
                // children and a positive region, the division yields infinity and the clamp gives
                // 1.
                scrollBar.barSize = Mathf.Clamp01(panel.baseClipRegion.z / (gridSize.x * size));
            }
            else
            {
                // Vertical lists compare the clip height (w) with the cell height instead.
                scrollBar.barSize = Mathf.Clamp01(panel.baseClipRegion.w / (gridSize.y * size));
            }
        }
    }

    /// UI グリッドを解除する.
    public static void DetachUIGrid(GameObject scrollView)
    {
        // Destroy is deferred to the end of the frame, so both components still exist until then.
        Destroy(scrollView.GetComponent<UIGrid>());
        Destroy(scrollView.GetComponent<SpringPanel>());
    }

    //UIGridの位置更新
    public static void MoveCenterOnChild(GameObject scroll, GameObject target)
    {
        // Nothing happens if the scroll object has no UICenterOnChild.
        UICenterOnChild scr = scroll.GetComponent<UICenterOnChild>();
        if (scr != null)
        {
            // The component is switched on only for the CenterOn call and switched off again
            // afterwards, so it does not stay active on the scroll view.
            scr.enabled = true;
            scr.CenterOn(target.transform);
            scr.enabled = false;
        }
    }

    /// Tween アニメーションの Duration と Delay を設定する.
    public static void SetTweenTime<T>(GameObject gobj, float duration, float delay, int index = 0) where T : UITweener
    {
        // index picks among several tweens of the same type on one object, in GetComponents order;
        // an out-of-range index is silently ignored.
        T[] cpts = gobj.GetComponents<T>();
        if (cpts.Length > index)
        {
            cpts[index].duration = duration;
            cpts[index].delay = delay;
        }
    }

    /// アタッチされている Tween アニメーションをスタートさせる.
    public static T StartTween<T>(GameObject gobj, string name, EventDelegate.Callback callback = null) where T : UITweener
    {
        T tween = GetObject<T>(gobj, name);

        if (tween != null)
        {
            // Resetting before enabling makes the tween play from its start value even if it ran
            // before.
            tween.ResetToBeginning();
            tween.enabled = true;

            if (callback != null)
            {
                // EventDelegate.Set replaces any finish callbacks the tween already had instead of
                // adding to them.
                EventDelegate.Set(tween.onFinished, callback);
            }
        }

        // Null when the child or the component is missing, so callers must check.
        return tween;
    }

    /// アタッチされている Tween アニメーションをスタートさせる.
    public static T[] StartTween<T>(GameObject gobj, int index = 0, EventDelegate.Callback callback = null) where T : UITweener
    {
        T[] cpts = gobj.GetComponents<T>();

        if (cpts.Length > index)
        {
            cpts[index].ResetToBeginning();
            cpts[index].enabled = true;

            if (callback != null)
            {
                EventDelegate.Set(cpts[index].onFinished, callback);
            }
        }

        // Returns every tween of that type, even when index was out of range and nothing was
        // started.
        return cpts;
    }

    /// アタッチされている Tween アニメーションが起動中か判定する.
    public static bool isStartTween<T>(GameObject gobj, string name) where T : UITweener
    {
        T tween = GetObject<T>(gobj, name);
        // Running here means enabled; a missing tween counts as not running.
        return (tween == null) ? false : tween.enabled;
    }

    /// アタッチされている Tween アニメーションが起動中か判定する.
    public static bool isStartTween<T>(GameObject gobj, int index = 0) where T : UITweener
    {
        T[] cpts = gobj.GetComponents<T>();
        // An out-of-range index counts as not running.
        return (cpts.Length <= index) ? false : cpts[index].enabled;
    }

    /// アタッチされている Tween アニメーションを停止する.
    public static T StopTween<T>(GameObject gobj, string name = null) where T : UITweener
    {
        // name defaults to null, which targets the tween on gobj itself.
        T tween = GetObject<T>(gobj, name);

        if (tween != null)
        {
            tween.ResetToBeginning();
            // Disabled after the reset so it does not resume on its own.
            tween.enabled = false;
        }

        return tween;
    }

    /// Tween (Position) を設定する.
    public static TweenPosition SetTweenPosition(GameObject gobj, string name, float duration, Vector3 position, EventDelegate.Callback callback = null)
    {
        // The named child must exist, because the lookup result is dereferenced directly.
        return SetTweenPosition(gobj.transform.Find(name).gameObject, duration, position, callback);
    }

    /// Tween (Position) を設定する.
    public static TweenPosition SetTweenPosition(GameObject gobj, float duration, Vector3 position, EventDelegate.Callback callback = null)
    {
        // Begin sets up a tween from the current position to the target over duration seconds, and
        // returns it.
        TweenPosition tween = TweenPosition.Begin(gobj, duration, position);
        if (callback != null)
        {
            EventDelegate.Set(tween.onFinished, callback);
        }

        return tween;
    }

    /// Tween (Scale) を設定する.
    public static TweenScale SetTweenScale(GameObject gobj, string name, float duration, Vector3 scale, EventDelegate.Callback callback = null)
    {
        // The named child must exist, as in the position variant.
        return SetTweenScale(gobj.transform.Find(name).gameObject, duration, scale, callback);
    }

    /// Tween (Scale) を設定する.
    public static TweenScale SetTweenScale(GameObject gobj, float duration, Vector3 scale, EventDelegate.Callback callback = null)
    {
        // The callback is attached only when both the tween and the callback are non-null.
        TweenScale tween = TweenScale.Begin(gobj, duration, scale);

        if (tween != null && callback != null)
        {
            EventDelegate.Set(tween.onFinished, callback);
        }

        return tween;
    }

    /// Tween (Alpha) を設定する.
    public static TweenAlpha SetTweenAlpha(GameObject gobj, string name, float duration, float alpha, EventDelegate.Callback callback = null)
    {
        // The named child must exist; the result of Find is dereferenced directly.
        return SetTweenAlpha(gobj.transform.Find(name).gameObject, duration, alpha, callback);
    }

    /// Tween (Alpha) を設定する.
    public static TweenAlpha SetTweenAlpha(GameObject gobj, float duration, float alpha, EventDelegate.Callback callback = null)
    {
        TweenAlpha tween = TweenAlpha.Begin(gobj, duration, alpha);
        if (tween != null && callback != null)
        {
            EventDelegate.Set(tween.onFinished, callback);
        }

        return tween;
    }

    /// Tween (Color) を設定する.
    public static TweenColor SetTweenColor(GameObject gobj, string name, float duration, Color color, EventDelegate.Callback callback = null)
    {
        // The named child must exist; the result of Find is dereferenced directly.
        return SetTweenColor(gobj.transform.Find(name).gameObject, duration, color, callback);
    }

    /// Tween (Color) を設定する.
    public static TweenColor SetTweenColor(GameObject gobj, float duration, Color color, EventDelegate.Callback callback = null)
    {
        TweenColor tween = TweenColor.Begin(gobj, duration, color);
        if (tween != null && callback != null)
        {
            EventDelegate.Set(tween.onFinished, callback);
        }

        return tween;
    }

    /// BoxCollider を有効／無効を設定する.
    public static void SetBoxColliderEnabled(Transform trns, bool enabled)
    {
        // GetComponentsInChildren includes trns itself but skips inactive objects, so colliders
        // under inactive children keep their state.
        BoxCollider[] cpts = trns.GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider cpt in cpts)
        {
            cpt.enabled = enabled;
        }
    }

    /// BoxCollider を有効／無効を設定する.
    public static void SetBoxColliderEnabled(GameObject gobj, bool enabled)
    {
        SetBoxColliderEnabled(gobj.transform, enabled);
    }

    /// BoxCollider を有効／無効を設定する.
    public static void SetBoxColliderEnabled(GameObject gobj, string name, bool enabled)
    {
        // The named child must exist; a missing one passes null to the Transform overload, which
        // then fails.
        SetBoxColliderEnabled(gobj.transform.Find(name), enabled);
    }

    /// BoxCollider を有効／無効を設定する.
    public static void SetBoxColliderEnabled(GameObject gobj, string[] names, bool enabled)
    {
        foreach (string it in names)
        {
            SetBoxColliderEnabled(gobj, it, enabled);
        }
    }

    /// BoxCollider の有効／無効を返却する.
    public static bool GetBoxColliderEnabled(GameObject gobj, string name)
    {
        // 初期値設定
        bool enabled = false;

        // ゲームオブジェクト取得
        Transform trans = gobj.transform.Find(name);

        // 判定
        if (trans != null)
        {
            // ゲームオブジェクトからBoxColliderコンポーネントを取得
            BoxCollider collider = trans.GetComponent<BoxCollider>();

            if(collider != null)
            {
                enabled = collider.enabled;
            }
        }

        // False also covers a missing child or a child without a BoxCollider, so the result cannot
        // tell disabled from absent.
        return enabled;
    }

    /// UISprite の表示を切り替える.
    public static UISprite SpriteEnable(GameObject gobj, string name, bool enabled)
    {
        UISprite sprite = GetObject<UISprite>(gobj, name);
        if (sprite != null)
        {
            sprite.enabled = enabled;
        }

        // Returns the sprite, or null when it is not found, so callers can chain further settings.
        return sprite;
    }

    /// UISpriteの表示を切り替える.
    public static void SpriteEnable(GameObject gobj, string[] names, bool enabled)
    {
        foreach (string name in names)
        {
            SpriteEnable(gobj, name, enabled);
        }
    }

    /// UISprite の設定をする.
    public static UISprite SetSprite(GameObject gobj, string name, string spriteName, bool enabled)
    {
        // Calls the full overload with depth -1, meaning keep the current depth. This overload is
        // the one chosen when a bool is the fourth argument.
        return SetSprite(gobj, name, spriteName, -1, enabled);
    }

    /// UISprite の設定をする.
    public static UISprite SetSprite(GameObject gobj, string name, string spriteName, int depth = -1, bool enabled = true)
    {
        // SetSpriteX applies the name and depth; enabled is set afterwards only when the sprite
        // exists.
        UISprite sprite = SetSpriteX(gobj, name, spriteName, depth);
        if (sprite != null)
        {
            sprite.enabled = enabled;
        }

        return sprite;
    }

    /// UISprite の設定をする.
    public static UISprite SetSpriteX(GameObject gobj, string name, string spriteName, int depth = -1)
    {
        UISprite sprite = GetObject<UISprite>(gobj, name);
        if (sprite != null)
        {
            // A null or empty spriteName keeps the current sprite, and a negative depth keeps the
            // current depth.
            if (!string.IsNullOrEmpty(spriteName))
            {
                sprite.spriteName = spriteName;
            }

            if (depth >= 0)
            {
                sprite.depth = depth;
            }
        }

        return sprite;
    }

    /// UISprite の大きさを返却する.
    public static Vector2 GetSpriteSize(GameObject gobj, string name = null)
    {
        UISpriteData data = GetSpriteData(gobj, name);
        if (data == null)
        {
            return Vector2.zero;
        }

        // Size is the atlas entry's trimmed size plus its padding. For example, width 100 with
        // padding 2 left and 3 right gives 105. The result is a zero vector when there is no
        // sprite or no atlas entry.
        return new Vector2((float)(data.width + data.paddingLeft + data.paddingRight),
            (float)(data.height + data.paddingTop + data.paddingBottom));
    }

    /// UISprite の大きさを返却する.
    public static UISpriteData GetSpriteData(GameObject gobj, string name = null)
    {
        UISprite sprite = GetObject<UISprite>(gobj, name);
        // Looks up the sprite's current name in its atlas; null when no UISprite is found.
        return (sprite == null) ? null : sprite.GetAtlasSprite();
    }

    /// エリアエフェクトを設定する.
    public static GameObject SetAnimation(string name, GameObject gobj, GameObject prefab)
    {
        // Destroy takes effect at the end of the frame, so until then the old and the new child
        // exist side by side under the same name.
        Destroy(Find(gobj, name));
        // The instance takes root's layer, since layer defaults to -1.
        return CreatePrefab(name, prefab, gobj);
    }

    /// エリアエフェクトを設定する.
    public static GameObject SetAnimation(string name, GameObject gobj, GameObject prefab, int depth)
    {
        gobj = SetAnimation(name, gobj, prefab);

        if (gobj != null)
        {
            // Depth goes only to a UISprite on the new object's root, not to sprites in its
            // children.
            UISprite sprite = GetObject<UISprite>(gobj);
            if (sprite != null)
            {
                sprite.depth = depth;
            }
        }

        return gobj;
    }

    /// エリアエフェクトを設定する.
    public static GameObject SetAnimation(string name, GameObject gobj, GameObject prefab, UIAtlas atlas, string spriteName, int depth = -1)
    {
        gobj = SetAnimation(name, gobj, prefab);

        if (gobj != null)
        {
            UISprite sprite = GetObject<UISprite>(gobj);
            if (sprite != null)
            {
                // A null atlas keeps the prefab's atlas, and a negative depth keeps its depth.
                if (atlas != null)
                {
                    sprite.atlas = atlas;
                }

                if (depth >= 0)
                {
                    sprite.depth = depth;
                }

                // spriteName is always set. Width and height are then taken from the atlas entry
                // plus padding, so the widget matches the entry's full size.
                sprite.spriteName = spriteName;
                UISpriteData data = sprite.GetAtlasSprite();
                if (data != null)
                {
                    sprite.height = data.height + data.paddingTop + data.paddingBottom;
                    sprite.width = data.width + data.paddingLeft + data.paddingRight;
                }
            }
        }

        return gobj;
    }

    /// エリアエフェクトを設定する.
    public static GameObject SetAnimation(string name, GameObject gobj, GameObject prefab, UIAtlas atlas, string path, string spriteName, int depth = -1)
    {
        gobj = SetAnimation(name, gobj, prefab);

        if (gobj != null)
        {
            // path must exist under the new object. Unlike the previous overload, the atlas is
            // assigned even when it is null.
            UISprite sprite = gobj.transform.Find(path).GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.atlas = atlas;

                if (depth >= 0)
                {
                    sprite.depth = depth;
                }

                sprite.spriteName = spriteName;
                UISpriteData data = sprite.GetAtlasSprite();
                if (data != null)
                {
                    sprite.height = data.height + data.paddingTop + data.paddingBottom;
                    sprite.width = data.width + data.paddingLeft + data.paddingRight;
                }
            }
        }

        return gobj;
    }

    /// エリアエフェクトを削除する.
    public static void DeleteAnimation(GameObject gobj, string name)
    {
        // Uses the same deferred Destroy as SetAnimation, so the child disappears at the end of
        // the frame.
        Destroy(Find(gobj, name));
    }

    /// ParticleSystem にレイヤーを割り当てる.
    public static void SetParticleLayer(GameObject gobj, int layer)
    {
        if (gobj != null)
        {
            // Only ParticleSystems on active objects are found, and each one's subtree gets the
            // layer.
            ParticleSystem[] cpts = gobj.GetComponentsInChildren<ParticleSystem>();
            foreach (var cpt in cpts)
            {
                SetLayer(cpt.gameObject, layer);
            }
        }
    }

    /// UILabel の表示を切り替える.
    public static UILabel LabelEnable(GameObject gobj, string name, bool enabled)
    {
        UILabel lbl = GetObject<UILabel>(gobj, name);
        if (lbl != null)
        {
            lbl.enabled = enabled;
        }

        // Null when the label is not found; otherwise the label, for chaining.
        return lbl;
    }

    /// UILabel の表示を切り替える.
    public static void LabelEnable(GameObject gobj, string[] names, bool enabled)
    {
        foreach (string name in names)
        {
            LabelEnable(gobj, name, enabled);
        }
    }

    /// UILabel のテキストを返却する.
    public static string GetLabelText(GameObject gobj, string name)
    {
        // The label must exist, because its text is read without a null check.
        return GetObject<UILabel>(gobj, name).text;
    }

    /// UILabel のテキストを設定する.
    public static UILabel SetLabelText(GameObject gobj, string name, int value)
    {
        // value is written in its default decimal form.
        return SetLabelText(gobj, name, value.ToString());
    }

    /// UILabel のテキストを設定する.
    public static UILabel SetLabelText(GameObject gobj, string name, string text)
    {
        // A missing label is skipped and null is returned.
        UILabel lbl = GetObject<UILabel>(gobj, name);
        if (lbl != null)
        {
            lbl.text = text;
        }

        return lbl;
    }

    /// UILabel のテキストを設定する.
    public static UILabel SetLabelText(GameObject gobj, string name, int value, bool enabled)
    {
        return SetLabelText(gobj, name, value.ToString(), enabled);
    }

    /// UILabel のテキストを設定する.
    public static UILabel SetLabelText(GameObject gobj, string name, string text, bool enabled)
    {
        UILabel lbl = GetObject<UILabel>(gobj, name);
        if (lbl != null)
        {
            // Text and enabled are set together, and only when the label is found.
            lbl.text = text;
            lbl.enabled = enabled;
        }

        return lbl;
    }

    /// <summary>
    /// Cuts the value to iDigits decimals toward zero: 1.2345 with 2 gives floor(123.45)/100 =
    /// 1.23, and -1.2345 gives ceiling(-123.45)/100 = -1.23. A negative iDigits cuts to tens,
    /// hundreds and so on.
    /// </summary>
    public static double ToRoundDown(double dValue, int iDigits)
    {
        double dCoef = System.Math.Pow(10, iDigits);

        return dValue > 0 ? System.Math.Floor(dValue * dCoef) / dCoef :
                                    System.Math.Ceiling(dValue * dCoef) / dCoef;
    }

    public static bool isNumeric(string str)  
    {  
        double num;  
        // True for anything double.TryParse accepts with the current culture, including signs,
        // decimals and exponents; null and empty give false.
        return double.TryParse(str, out num);  
    }

    public static string StringInsert(int start, string text, int count)
    {
        // Builds on a one-space string, so start must be 0 or 1, and text is inserted count times.
        // For example, start 0, text "ab" and count 2 give "abab ".
        return (new StringBuilder(" ", 10)).Insert(start, text, count).ToString();
    }

    // Unix時間から現在時刻の秒数を返却する
    public static double DiffUnixTimeToNowTime(long unixTime)
    {
        // The epoch DateTime has unspecified kind, which ToLocalTime treats as UTC, so unixTime is
        // read as UTC seconds.
        DateTime destTime = new DateTime(1970, 1, 1).AddSeconds(unixTime).ToLocalTime();
        DateTime nowTime = DateTime.Now;

        TimeSpan ts = nowTime - destTime;
        double diffTimeToSeconds = ts.TotalSeconds;

        // Future times give 0 instead of a negative span; a time 90 seconds ago gives about 90.
        return diffTimeToSeconds > 0 ? diffTimeToSeconds : 0;
    }

    // FPSを設定する
    public static void SetFPS(int fps)
    {
        // vSync is turned off first because Unity ignores targetFrameRate while vSyncCount is
        // above zero.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = fps;
    }

    // UnixTimeから、DateTimeを作る
    public static DateTime FromUnixTimeLocal(long unixTime)
    {
        // UTCで作る（サーバーからUnixTimeはUTC時刻で来る）
        DateTime dtUTC = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTime); 

        // ローカルに変換して返却
        return dtUTC.ToLocalTime();
    }

    // DateTimeに対して、今からどのくらいの時間経過しているかの文字列を返却する
    public static string DiffTimeToText(DateTime dt)
    {
        // 現在時刻から、DateTimeを引く
        TimeSpan tsDiff = DateTime.Now - dt;

        // 何日前 → 何時間前 → 何分前 → 何秒前
        if (tsDiff.Days > 0)
        {
            // Checks the span's fields from largest to smallest and reports only the first
            // positive one, truncated. For example, 1 day 23 hours gives "1日前", and 59 minutes 59
            // seconds gives "59分前".
            return tsDiff.Days.ToString() + "日前";
        }
        else if (tsDiff.Hours > 0)
        {
            return tsDiff.Hours.ToString() + "時間前";
        }
        else if (tsDiff.Minutes > 0)
        {
            return tsDiff.Minutes.ToString() + "分前";
        }
        else 
        {
            // Anything under a minute, including zero, reports seconds.
            return tsDiff.Seconds.ToString() + "秒前";
        }
    }

    // DateTimeに対して、時間分秒にして返す
    public static string DiffTimeHourMinuteSecondToText(DateTime dt)
    {
        // DateTimeから、現在時刻を引く
        TimeSpan tsDiff = dt - DateTime.Now;

        // Each field starts at zero and is replaced only when positive, so a dt already past shows
        // " 00:00:00".
        string hour   = " 00";
        string minute = "00";
        string second = "00";

        if (tsDiff.Hours > 0)
        {
            // {0, 3:D2} pads the two-digit hour to width three, matching the leading space of the
            // default; 5 hours gives " 05".
            hour = string.Format("{0, 3:D2}",tsDiff.Hours);
        }
        if (tsDiff.Minutes > 0)
        {
            minute = string.Format("{0:D2}", tsDiff.Minutes);
        }
        if (tsDiff.Seconds > 0)
        {
            second = string.Format("{0:D2}", tsDiff.Seconds);
        }

        // For example, 1 hour 2 minutes 3 seconds ahead gives " 01:02:03".
        return hour + ":" + minute + ":" + second;
    }

    /// <summary>
    /// 今の体力を返却する、actDate,actMax,actNowは、DataManagerGameから
    /// </summary>
    /// <param name="act_date"></param>
    /// <param name="act_max"></param>
    /// <param name="act_now"></param>
    /// <returns></returns>
    public static int GetActNow(int act_date, int act_max, int act_now)
    {
        // One point recovers for every 300 seconds elapsed since act_date, truncated; the int
        // act_date widens to the long Unix time.
        int resultActNow = (int)(Utility.DiffUnixTimeToNowTime(act_date) / 300.0);

        int returnActNow = 0;

        // The total is capped at act_max. For example, act_now 10 with act_date 1000 seconds ago
        // adds 3 for 13, which becomes 12 if act_max is 12.
        if ((act_now + resultActNow) >= act_max)
        {
            returnActNow = act_max;
        }
        else
        {
            returnActNow = act_now + resultActNow;
        }

        return returnActNow;
    }

	//RANKを返却する
	public static string getRank(int rank){
		// Values outside 1..30 return null, so callers must handle that case.
		switch(rank){
		case (int)RANK.G_M:
			return "G-";
		case (int)RANK.G_N:
			return "G";
		case (int)RANK.G_P:
			return "G+";
		case (int)RANK.F_M:
			return "F-";
		case (int)RANK.F_N:
			return "F";
		case (int)RANK.F_P:
			return "F+";
		case (int)RANK.E_M:
			return "E-";
		case (int)RANK.E_N:
			return "E";
		case (int)RANK.E_P:
			return "E+";
		case (int)RANK.D_M:
			return "D-";
		case (int)RANK.D_N:
			return "D";
		case (int)RANK.D_P:
			return "D+";
		case (int)RANK.C_M:
			return "C-";
		case (int)RANK.C_N:
			return "C";
		case (int)RANK.C_P:
			return "C+";
		case (int)RANK.B_M:
			return "B-";
		case (int)RANK.B_N:
			return "B";
		case (int)RANK.B_P:
			return "B+";
		case (int)RANK.A_M:
			return "A-";
		case (int)RANK.A_N:
			return "A";
		case (int)RANK.A_P:
			return "A+";
		case (int)RANK.S_M:
			return "S-";
		case (int)RANK.S_N:
			return "S";
		case (int)RANK.S_P:
			return "S+";
		case (int)RANK.SS_M:
			return "SS-";
		case (int)RANK.SS_N:
			return "SS";
		case (int)RANK.SS_P:
			return "SS+";
		case (int)RANK.SSS_M:
			return "SSS-";
		case (int)RANK.SSS_N:
			return "SSS";
		case (int)RANK.SSS_P:
			return "SSS+";
		default:
			return null;
		}
	}

    /// <summary>
    /// 配列をシャッフルする
    /// </summary>
    /// <param name="ary"></param>
    /// <returns></returns>
    public static T[] arrayShuffle<T>(T[] ary)
    {
        // A Fisher–Yates shuffle done in place: the passed array itself is reordered and returned.
        System.Random rnd = new System.Random();
        int len = ary.Length;
        
        // 末尾の要素から順に、それ以前の要素からランダムに選んだものと交換する
        while (len > 1)
        {
            len--;

            // Picks from 0..len inclusive so an element may stay where it is, which keeps every
            // permutation equally likely.
            int index = rnd.Next(len + 1);
            T value = ary[index];
            ary[index] = ary[len];
            ary[len] = value;
        }

        return ary;
    }

    public static bool isOpenCampaign(CAMPAIGN_TYPE type, out int param)
    {
        // Scans campaign master data from DataManager. When several campaigns overlap, the first
        // match in dictionary enumeration order wins.
        Dictionary<int, m_campaigns> campaigns = SingletonMonoBehaviour<DataManager>.Instance.GetMCampaign();
        foreach(int id in campaigns.Keys)
        {
            DateTime nowDate = DateTime.Now;
            // DateTime.Parse uses the current culture and throws on a malformed date, which ends
            // the whole scan.
            DateTime startDate = DateTime.Parse(campaigns[id].start_date);
            DateTime endDate = DateTime.Parse(campaigns[id].end_date);
            // Both bounds are exclusive, so a campaign is not open at exactly its start or end
            // instant.
            if (startDate < nowDate && endDate > nowDate && campaigns[id].type == (int)type)
            {
                param = campaigns[id].param;
                return true;
            }
        }

        // param falls back to 1 when no matching campaign is open.
        param = 1;
        return false;
    }

    public static bool isOpenCampaign(CAMPAIGN_TYPE type)
    {
        // Same scan as the overload above, without returning param.
        Dictionary<int, m_campaigns> campaigns = SingletonMonoBehaviour<DataManager>.Instance.GetMCampaign();
        foreach (int id in campaigns.Keys)
        {
            DateTime nowDate = DateTime.Now;
            DateTime startDate = DateTime.Parse(campaigns[id].start_date);
            DateTime endDate = DateTime.Parse(campaigns[id].end_date);
            if (startDate < nowDate && endDate > nowDate && campaigns[id].type == (int)type)
            {
                return true;
            }
        }

        return false;
    }

    public static bool isOpenCampaign(CAMPAIGN_TYPE type, int battle_event_id)
    {
        Dictionary<int, m_campaigns> campaigns = SingletonMonoBehaviour<DataManager>.Instance.GetMCampaign();
        foreach (int id in campaigns.Keys)
        {
            DateTime nowDate = DateTime.Now;
            DateTime startDate = DateTime.Parse(campaigns[id].start_date);
            DateTime endDate = DateTime.Parse(campaigns[id].end_date);
            // Also requires battle_event_id to match, on top of the window and type checks.
            if (startDate < nowDate && endDate > nowDate && campaigns[id].type == (int)type &&
                campaigns[id].battle_event_id == battle_event_id)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first open campaign record of that type, or null.
    /// </summary>
    public static m_campaigns getOpenCampaign(CAMPAIGN_TYPE type)
    {
        Dictionary<int, m_campaigns> campaigns = SingletonMonoBehaviour<DataManager>.Instance.GetMCampaign();
        foreach (int id in campaigns.Keys)
        {
            DateTime nowDate = DateTime.Now;
            DateTime startDate = DateTime.Parse(campaigns[id].start_date);
            DateTime endDate = DateTime.Parse(campaigns[id].end_date);
            if (startDate < nowDate && endDate > nowDate && campaigns[id].type == (int)type)
            {
                return campaigns[id];
            }
        }

        return null;
    }

    public static bool isOpenQuestEvent()
    {
        Dictionary<int, m_campaigns> campaigns = SingletonMonoBehaviour<DataManager>.Instance.GetMCampaign();
        foreach (int id in campaigns.Keys)
        {
            DateTime nowDate = DateTime.Now;
            DateTime startDate = DateTime.Parse(campaigns[id].start_date);
            DateTime endDate = DateTime.Parse(campaigns[id].end_date);
            // Fixed to the quest event type; this equals isOpenCampaign with that type.
            if (startDate < nowDate && endDate > nowDate && campaigns[id].type == (int)CAMPAIGN_TYPE.CAMPAIGN_TYPE_EVENT_QUEST)
            {
                return true;
            }
        }
        return false;
    }

    public static bool isOpenDungeonEvent()
    {
        Dictionary<int, m_campaigns> campaigns = SingletonMonoBehaviour<DataManager>.Instance.GetMCampaign();
        foreach (int id in campaigns.Keys)
        {
            DateTime nowDate = DateTime.Now;
            DateTime startDate = DateTime.Parse(campaigns[id].start_date);
            DateTime endDate = DateTime.Parse(campaigns[id].end_date);
            // Fixed to the dungeon event type; this equals isOpenCampaign with that type.
            if (startDate < nowDate && endDate > nowDate && campaigns[id].type == (int)CAMPAIGN_TYPE.CAMPAIGN_TYPE_EVENT_DUNGEON)
            {
                return true;
            }
        }
        return false;
    }

    public static bool isOpenCampaignStartEnd(CAMPAIGN_TYPE type, out DateTime start, out DateTime end)
    {
        Dictionary<int, m_campaigns> campaigns = SingletonMonoBehaviour<DataManager>.Instance.GetMCampaign();
        foreach (int id in campaigns.Keys)
        {
            // Matches on type only, with no date check, so any campaign of that type counts, and
            // its parsed window is returned.
            if (campaigns[id].type == (int)type)
            {
                start = DateTime.Parse(campaigns[id].start_date);
                end = DateTime.Parse(campaigns[id].end_date);
                return true;
            }
        }

        // When none exists, both outs are set to the current time and false is returned.
        start = DateTime.Now;
        end = DateTime.Now;
        return false;
    }

   	//sha1ハッシュ関数
	public static string sha1(string text){
		StringBuilder sb = new StringBuilder(64);
        // ASCII encoding turns non-ASCII characters into '?' before hashing, so such input does
        // not hash like its UTF-8 bytes would.
        SHA1 sha1 = new SHA1CryptoServiceProvider();
        byte[] data  = Encoding.ASCII.GetBytes(text);
        foreach (byte b in sha1.ComputeHash(data)){
           // Each of the 20 digest bytes becomes two lowercase hex digits, 40 characters in total.
           sb.AppendFormat("{0:x2}", b);
		}
		return sb.ToString ();
	}

    //指定時間まで何秒か返す
    public static float getDiffNowTimeToSecond(string str)
    {
        // Parsed with the current culture; a malformed string throws.
        DateTime dt = DateTime.Parse(str);
        return getDiffNowTimeToSecond(dt);
    }
    //指定時間まで何秒か返す
    public static float getDiffNowTimeToSecond(DateTime dt)
    {
        DateTime nowTime = DateTime.Now;

        TimeSpan span = dt - nowTime;

        // Positive for future times and negative for past ones, with fractional seconds kept.
        return (float)span.TotalSeconds;
    }

    //秒数から生成した、時間分秒
    public static string changeSecondsToTime(float seconds)
    {
        string ret = "00:00:00";

        // Zero and negative durations show all zeros.
        if (seconds <= 0)
        {
            return ret;
        }

        // The fraction is truncated, then TimeSpan.ToString prints hh:mm:ss: 3725.9 gives
        // "01:02:05". A day or more gets a day prefix, as in "1.00:00:05".
        TimeSpan dt = new TimeSpan(0, 0, (int)seconds);
        ret = dt.ToString();

        return ret;
    }

	//基準の高さ960との差の半分を取得
	public static int getDiffHeight(){
		// Needs an object named UI Root with a UIRoot component in the scene.
		UIRoot uiR = GameObject.Find ("UI Root").gameObject.transform.GetComponent<UIRoot> ();
		// Integer half of the difference from 960: manualHeight 1136 gives 88, and a smaller
		// height gives a negative value.
		int diffHeight = (uiR.manualHeight - 960) / 2;
		return diffHeight;
	}

	//バージョン番号の取得
	public static string GetAppVersionName_Android()
	{
		// Works only on Android; reads versionName from the package info.
		AndroidJavaObject pkg_info = GetPackageInfo();
		string versionName = pkg_info.Get<string>("versionName");
		return versionName;
	}
	private static AndroidJavaObject GetPackageInfo()
	{
		// Goes from Unity's current activity to the application context, then to its
		// PackageManager, and calls getPackageInfo for this app's own package name.
		var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject context 
			= player.GetStatic<AndroidJavaObject>("currentActivity")
				.Call<AndroidJavaObject>("getApplicationContext");
		AndroidJavaObject manager = context.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject info = manager.Call<AndroidJavaObject>("getPackageInfo",
			context.Call<string>("getPackageName"),
			manager.GetStatic<int>("GET_ACTIVITIES"));
		return info;
	}

    /// <summary>
    /// GameObjectのChildren全削除
    /// </summary>
    /// <param name="go"></param>
    public static void DestroyChildlen(GameObject go)
    {
        // Destroy is deferred, so the children can be enumerated while they are destroyed; they
        // stay in the hierarchy, and childCount does not drop, until the frame ends.
        foreach (Transform child in go.transform)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// 抜かした名前以外のオブジェクトを削除する
    /// </summary>
    /// <param name="go"></param>
    /// <param name="name"></param>
    public static void DestroyChildlen(GameObject go, string name)
    {
        foreach (Transform child in go.transform)
        {
            // Keeps every child whose name equals name exactly, including duplicates.
            if (child.gameObject.name != name)
            {
                Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// UILabelのテキストでkeyが最初に一致する位置の前に文字の色指定のタグ[FF0000]を挿入する
    /// </summary>
    /// <param name="str"></param>
    /// <param name="key"></param>
    /// <param name="color"></param>
    public static string setColorChangeUILabel(string str, string key, Color color)
    {
        // Channels in 0..1 are scaled and truncated: (1, 0.5, 0) gives FF7F00 and the tag
        // [FF7F00].
        string strColor = string.Format("{0:X2}{1:X2}{2:X2}",
                                 (int)(color.r*255f),
                                 (int)(color.g*255f),
                                 (int)(color.b*255f));
        Debug.Log("strColor:" + strColor);
        strColor = "[" + strColor + "]";

        // Only the first occurrence gets the tag, and no closing tag is added. An empty key
        // matches at index 0, so the tag goes at the front.
        int index = str.IndexOf(key);
        if (index >= 0)
        {
            str = str.Insert(index, strColor);
        }

        return str;
    }
    public static string setColorChangeUILabel(string str, string key, string color)
    {        
        // color is taken as ready-made hex text and is only wrapped in brackets.
        color = "[" + color + "]";

        int index = str.IndexOf(key);
        if (index >= 0)
        {
            str = str.Insert(index, color);
        }

        return str;
    }

    /// <summary>
    /// UIButtonMessageのTargetを変えます
    /// </summary>
    /// <param name="go"></param>
    /// <param name="targetObject"></param>
    public static void setTargetUIButtonMessage(GameObject go, GameObject targetObject)
    {
        // Null objects and a missing UIButtonMessage are ignored.
        if (go != null && targetObject != null)
        {
            UIButtonMessage uiBtMgs = go.GetComponent<UIButtonMessage>();

            if (uiBtMgs != null)
            {
                uiBtMgs.target = targetObject;
            }
        }
    }

    public static string ToBase64(string s)
    {
        // Uses UTF-8 bytes, so FromBase64 reverses it exactly.
        return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(s));
    }

    public static string FromBase64(string s)
    {
        // Throws FormatException on input that is not valid Base64.
        byte[] btData = Convert.FromBase64String(s);
        return System.Text.Encoding.UTF8.GetString(btData);
    }
}

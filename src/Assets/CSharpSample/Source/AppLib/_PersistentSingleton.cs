/*
 * Keeps one instance of T alive across scene loads. Each newly awakened instance destroys the
 * previous one's GameObject and takes its place.
 */
using UnityEngine;



/// <summary>
/// シーン跨いで存在するシングルトン基底クラス
///  常により新しいシーンのインスタンスで上書きされる
/// </summary>
public class _PersistentSingleton<T> : MonoBehaviour
	where T : MonoBehaviour
{
	
	// Unityコールバックメソッド
	public virtual void Awake()
	{
		// 常にシーン切り替え時に生成、上書き
		if (null != instance && this != instance) Destroy(instance.gameObject);
        _PersistentSingleton<T>.instance = this as T;
		// アプリ終了まで有効
		DontDestroyOnLoad(gameObject);
	}
	
    public virtual void OnDestroy()
    {
        // Clears only when this is the registered instance, so an older object destroyed by a
        // newer one's Awake does not wipe out the newer one.
        if (this == instance) _PersistentSingleton<T>.instance = null;
    }
	
    public virtual void OnApplicationQuit()
    {
        _PersistentSingleton<T>.instance = null;
    }
	
	
    /// <summary>
    /// シーンを跨いで存在するシングルトンインスタンスにアクセスする
    /// </summary>
    public static bool isValid {
        get { return (null != instance); }
    }
	
    public static T instance { get; private set; }
}

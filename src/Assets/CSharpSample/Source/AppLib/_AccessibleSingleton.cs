using UnityEngine;



/// <summary>
/// シーン上でアクセス可能なシングルトン基底クラス
///  シーン毎に１つだけ存在
/// </summary>
public class _AccessibleSingleton<T> : MonoBehaviour
	where T : MonoBehaviour
{
	
	// IMonoSingleton
	
	/// <summary>
	/// Awake関数でシングルトンインスタンスを登録
	/// </summary>
    public virtual void Awake()
    {
        // Each Awake overwrites the slot, so the last instance to wake in a scene wins; the value
        // is null if the subclass is not T.
        _AccessibleSingleton<T>.instance = this as T;
    }
	
	/// <summary>
	/// destroy関数でシングルトンインスタンスを削除
	/// </summary> 
    public virtual void OnDestroy()
    {
        // Clears the slot whether or not this object is the one registered.
        _AccessibleSingleton<T>.instance = null;
    }
	
	/// <summary>
	/// アプリケーション終了時
	/// </summary>
    public virtual void OnApplicationQuit()
    {
        _AccessibleSingleton<T>.instance = null;
    }
	
	
	// アクセサ
	
    /// <summary>
    /// シーン上に存在するシングルトンインスタンスにアクセスする
    /// </summary>
    public static bool isValid {
        get { return (null != instance); }
    }
	
    public static T instance { get; private set; }
}

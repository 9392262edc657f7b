using UnityEngine;

/// <summary>
/// 안드로이드 플랫폼에서 실행될 때 이 게임 오브젝트를 제거하는 스크립트.
/// </summary>
public sealed class DestroyOnAndroid : MonoBehaviour
{
    private void Start()
    {
        // The check happens in Start, so on Android the object still runs its Awake and OnEnable
        // once before it is destroyed.
        if (Application.platform == RuntimePlatform.Android)
        {
            Destroy(gameObject);
        }
    }
}

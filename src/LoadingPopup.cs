using UnityEngine;

// 통신중 : 입력을 막는다
public class LoadingPopup : Popup
{
}

using UnityEngine;

// 가로, 세로 스크롤뷰 둘 다 끌기
public class UIDragScrollViewDouble : MonoBehaviour
{
	public UIScrollView scrollViewVertical;
	public UIScrollView scrollViewHorizontal;
}

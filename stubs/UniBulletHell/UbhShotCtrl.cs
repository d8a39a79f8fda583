// Stands in for UniBulletHell's shot controller (UbhShotCtrl); it holds no shots, so it fires none.
using UnityEngine;

public class UbhShotCtrl : MonoBehaviour
{
	public bool _Loop = true;
}

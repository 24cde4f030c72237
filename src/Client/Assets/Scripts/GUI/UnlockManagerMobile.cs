/*
 * Queues unlock notifications and shows them one at a time while in town. The "net:unlock" handler
 * queues only types that have table data and a screenshot. For each queued type, in arrival order,
 * DoCheck waits until the game is in town, creates the unlock window and waits until it is closed.
 * It then plays the StartNewUnlock routine before taking the next type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnlockManagerMobile : MonoBehaviour
{
    private ISubscriber m_subUnlock;
    private Queue<UILockType> m_unlockQueue = new Queue<UILockType>();

    private void Awake()
    {
        m_subUnlock = EventManager.Subscribe("net:unlock");
        m_subUnlock.Handler = UnlockHandler;

        StartCoroutine(DoCheck());
    }

    private void UnlockHandler(object[] args)
    {
        UILockType type = (UILockType)(int)args[0];
        UILockData data = Globals.Instance.UILockTable[type];

        if (data == null)
        {
            return;
        }

        Debug.Log("screen shot: " + data.m_screenShot);
        if (string.IsNullOrEmpty(data.m_screenShot))
        {
            return;
        }

        m_unlockQueue.Enqueue(type);

        Debug.Log("UnlockHandler");
    }

    IEnumerator DoCheck()
    {
        while (true)
        {
            while (m_unlockQueue.Count == 0)
            {
                yield return 0;
            }

            UILockType type = m_unlockQueue.Dequeue();
            while (LocalLogic.m_gameState != LocalLogic.GameState.GAME_IN_TOWN)
            {
                yield return 0;
            }
			// 先等一下，给服务器时间下发其他数据，不要太快了
			yield return new WaitForSeconds(1.0f);

            UnlockMobile uw = null;

			uw = Globals.Instance.GUIManagerMobile.MainUI.CreateUnlockWindow ();

            uw.SetUnlockType(type);

            // Unity's overloaded null check becomes true once the window is destroyed, so this
            // waits for the player to close it.
            while (uw != null)
            {
                yield return 0;
            }

            // 星星特效
            Vector3 effStartPos = Vector3.zero;

            IEnumerator unlockRoutine = Globals.Instance.GUIManagerMobile.MainUI.StartNewUnlock(type, effStartPos);
            // Stepping the routine by hand waits one frame per step, whatever value the routine
            // yields.
            while (unlockRoutine.MoveNext())
            {
                yield return 0;
            }
        }
    }
}

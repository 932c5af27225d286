/*
 * Shows reward dialogs one at a time from a queue of reward ids. Each dialog is given
 * ShowFirstQueue as its callback, so the next reward appears through that callback.
 */
using System.Collections.Generic;

public class RewardReceivedBatch
{
    private DialogBuilder dialogBuilder;
    private Queue<ulong> rewardQueue;

    public RewardReceivedBatch(DialogBuilder dialogBuilder, ulong[] rewardIds)
    {
        this.dialogBuilder = dialogBuilder;
        rewardQueue = new Queue<ulong>(rewardIds);
    }

    /// <summary>
    /// Returns silently when there is no dialog builder or the queue is empty, which ends the
    /// chain.
    /// </summary>
    public void ShowFirstQueue()
    {
        if (dialogBuilder == null)
        {
            return;
        }

        if (rewardQueue.Count == 0)
        {
            return;
        }

        int rewardId = (int) rewardQueue.Dequeue();
        // Only Diamond and Ticket ids turn on their detail views; addToQueue is always set.
        dialogBuilder.NewRewardReceive(rewardId, ShowFirstQueue, new UIRewardReceive.Config {
            showDiamondDetail = rewardId == (int) UIDailyLogin.SlotRewardType.Diamond,
            showTicketDetail = rewardId == (int) UIDailyLogin.SlotRewardType.Ticket,
            addToQueue = true
        });
    }
}

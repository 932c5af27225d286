/*
 * Caches mail by id and batches local state changes before sending them to the server. UpdateData
 * keeps only the latest copy of each changed mail, restarts a 2-second quiet timer on every call
 * and starts a 15-second cap timer once per batch; whichever fires first calls SendUpdateData,
 * which sends the batch, empties it and stops both timers. The coroutines run on the shared
 * MonoBehaviourHelper object because this class is not a component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MailBox
{
    private Dictionary<uint, MailData> datas = new Dictionary<uint, MailData>();
    private Dictionary<uint, MailData> updatedData = new Dictionary<uint, MailData>();

    private Coroutine debounceCoroutine;
    private Coroutine flushCoroutine;
    
    private readonly float debounceTime = 2f; // 2 seconds if no more action
    private readonly float flushTime = 15f; // 15 seconds if has more change
    
    public MailData[] GetMailData() 
    { 
        // Favorites are kept even after they expire; other limited mail is dropped once ExpireTime
        // has passed, and mail without a limit is always returned.
        return datas.Values.Where(d => d.IsFavorite || !d.HaveLimitTime || d.HaveLimitTime && d.ExpireTime > DateTime.Now).ToArray();
    }

    public void SetData(MailData[] mailData) 
    {
        foreach(var mail in mailData)
        {
            // Indexer assignment overwrites an existing id instead of throwing, so a refresh
            // replaces stale entries.
            datas[mail.Id] = mail;
        }
    }

    public void RemoveDatas(uint[] ids)
    {
        foreach(var id in ids)
        {
            if (datas.ContainsKey(id))
            {
                datas.Remove(id);
            }
        }
    }

    public void UpdateData(MailData mailData)
    {
        updatedData[mailData.Id] = mailData;
        
        if (debounceCoroutine != null)
        {
            MonoBehaviourHelper.Instance.StopCoroutine(debounceCoroutine);
        }

        debounceCoroutine = MonoBehaviourHelper.Instance.StartCoroutine(DebounceCountdown());

        // Example: with a change every second the debounce keeps restarting, so only this timer,
        // started at the first change, sends the batch at 15 s.
        if(flushCoroutine == null)
        {
            flushCoroutine = MonoBehaviourHelper.Instance.StartCoroutine(FlushCountdown());
        }
    }

    private IEnumerator DebounceCountdown()
    {
        yield return new WaitForSeconds(debounceTime);
        SendUpdateData();
    }

    private IEnumerator FlushCountdown()
    {
        yield return new WaitForSeconds(flushTime);
        SendUpdateData();
    }

    public void SendUpdateData()
    {
        if(updatedData.Count == 0) 
        {
            return;
        }

        var updateData = new MailUpdateStateData[updatedData.Count];
        int i = 0;
        foreach (var data in updatedData.Values)
        {
            // Each bool becomes 0 or 1 for the MailState fields.
            updateData[i++] = new MailUpdateStateData
            {
                id = data.Id,
                state = new MailState
                {
                    is_claimed = Convert.ToUInt32(data.IsClaim),
                    is_read    = Convert.ToUInt32(data.IsRead),
                    is_favorite = Convert.ToUInt32(data.IsFavorite),
                }
            };
        }

        NetworkHelper.SendMailUpdateState(updateData);
        // Emptying the batch and nulling both timer handles lets the next UpdateData start a new
        // batch with a fresh cap timer.
        updatedData.Clear();

        if (debounceCoroutine != null)
        {
            MonoBehaviourHelper.Instance.StopCoroutine(debounceCoroutine);
            debounceCoroutine = null;
        }

        if (flushCoroutine != null)
        {
            MonoBehaviourHelper.Instance.StopCoroutine(flushCoroutine);
            flushCoroutine = null;
        }
    }
}

/*
 * Holds fixed lists of text lines keyed by mission type, with a lookup that never returns null for
 * a missing key.
 */
using System.Collections.Generic;

public static class MissionInfoDictionary
{
    public static readonly Dictionary<string, string[]> missionInfoDict = new()
    {
        {"newbie", new string[]{
            "กิจกรรม|นี้|เป็น|กิจกรรม|จำกัด|เวลา|สำหรับ user ใหม่ มี|แค่|ครั้งเดียว|เท่านั้น",
            "มี|ระยะ|เวลา 8 วัน|หลังจาก|สมัคร|บุสสดี|ครั้งแรก",
            "เมื่อ|หมด|เวลา|ภารกิจ|จะ|หาย|ไป ไม่|สามารถ|สะสม|ได้",
        }},
        {"ads_special", new string[]{
            "การ|ดู|โฆษณา|จาก|กิจกรรม|นี้|ไม่|ร่วม|กับ|กิจกรรม|อื่น",
            "กิจกรรม|นี้|มี|เวลา|รีเซ็ต|ที่ 00.00 น.",
            "ภารกิจ|ไม่|สามารถ|เก็บ|สะสม|ได้ หาก|ไม่|ได้|ทำ|ก่อน|เวลา|รีเซ็ต|จะ|ถือ|ว่า|ผู้อ่าน|สละ|สิทธิ์"
        }},
    };

    public static string[] Get(string key)
    {
        // Unknown keys get a fresh empty array, while found keys return the stored array itself,
        // so editing the result changes the shared table.
        return missionInfoDict.TryGetValue(key, out string[] value) ? value : new string[] { };
    }
}

/// <summary>
/// Static lookup of display strings, written in Thai, for fixed keys covering downloads,
/// chat-choice prompts, server and login errors, account binding, maintenance and guest-account
/// notices. GetText returns the mapped string, or the key itself when there is no entry.
/// </summary>
public static class TextDatabase
{
    /// <summary>
    /// Built once, when the class is first used; a repeated key in this initializer throws during
    /// type initialization. Lookups are case-sensitive, and keys mix snake_case and hyphenated
    /// forms, so callers must match them exactly. A "\n" inside a value breaks the line. Some keys
    /// share identical text, such as maintenance_frontend and maintenance_login; editing one leaves
    /// the other unchanged.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, string> data = new System.Collections.Generic.Dictionary<string, string>
    {
        { "download_data", "ดาวน์โหลดข้อมูล" },
        { "all_data_have_been_loaded", "ดาวน์โหลดข้อมูลเกม\nทั้งหมดแล้ว"},

        { "DialogButtonConfirm",  "ตกลง"},

        { "ChatChoiceChooseAnswer", "เลือกคำตอบ" },
        { "ChatChoicePause", "ดำเนินการต่อ กดปุ่ม play >" },
        { "ChatChoiceRomEnd", "จบการสนทนา กด X เพื่อออกจากห้อง" },

        { "maintenance_frontend", "กำลังปิดปรับปรุงเซิร์ฟเวอร์"},

        { "no_node_available", "ไม่พบเซิร์ฟเวอร์"},
        { "unknown_error", "พบข้อผิดพบพลาดที่ระบุไม่ได้"},
        { "invalid_token", "โทเคนของคุณไม่ถูกต้อง"},
        { "try_again", "กรุณาลองใหม่อีกครั้ง"},
        { "kicked_by_another_connection", "เกิดการเชื่อมต่อซ้อนโดยอุปกรณ์อื่น"},
        { "too_fast_login", "คุณล็อกอินเร็วเกินไป"},
        { "invalid_credential", "รหัสผู้เล่น หรือ รหัสผ่านไม่ถูกต้อง"},
        { "maintenance_login", "กำลังปิดปรับปรุงเซิร์ฟเวอร์"},
        { "timeout", "หมดเวลาการเชื่อมต่อ"},
        { "connection_error", "ไม่สามารถเชื่อมต่อกับเซิร์ฟเวอร์ได้"},
        { "connection_lost", "คุณถูกตัดออกจากเซิร์ฟเวอร์" },

        { "protocol_version_title", "เวอร์ชั่นไม่ถูกต้อง" },
        { "protocol_version_content_web", "กรุณารีเฟรชหน้าเว็บของคุณ" },
        { "protocol_version_content_mobile", "กรุณาอัปเดตเกมเป็นเวอร์ชันล่าสุด" },

        { "bind_account_title", "ผูกบัญชี" },
        { "bind_account_bad_token", "โทเคนของคุณไม่ถูกต้อง" },
        { "bind_account_failed", "ผูกบัญชีด้วยวิธีนี้ไปแล้ว" },
        { "bind_account_appleid_failed", "บัญชี Apple ID นี้ถูกใช้ไปแล้ว" },
        { "bind_account_line_failed", "บัญชี LINE นี้ถูกใช้ไปแล้ว" },
        { "bind_account_facebook_failed", "บัญชี Facebook นี้ถูกใช้ไปแล้ว" },
        { "bind_account_g2_failed", "บัญชี GAMEINDY ID นี้ถูกใช้ไปแล้ว" },
        { "bind_account_google_failed", "บัญชี Google นี้ถูกใช้ไปแล้ว" },

        { "room_enter_failed_title", "แจ้งเตือน" },
        { "room_enter_failed_content", "ไม่สามารถอ่านเนื้อเรื่องได้" },

        { "maintenance_title", "ปิดปรับปรุง" },
        { "maintenance_will_be_kicked", "กำลังปิดปรับปรุงเซิร์ฟเวอร์ เราจะออกจากเกมให้กับคุณ" },

        { "failed-request-entrypoint", "เชื่อมต่อไม่สำเร็จ"},
        { "cant-assign-entrypoint", "โหลดไม่สำเร็จ\n(รูปแบบ: ENTRYPOINT_NOT_ASSIGN)"},

        { "open_dynamic_link_failed", "ไม่สามารถเปิดลิงก์นี้ได้" },

        { "create_guest_delay", "ขออภัย ไม่สามารถสร้างบัญชีขาจรใหม่ได้ 24 ชม." },
        { "maximum_create_guest", "ขออภัย คุณสามารถสร้างบัญชีขาจรได้ 3 บัญชีต่ออุปกรณ์" },
        { "exceed_limit", "ขออภัย คุณได้ทำการแลกรางวัลครบจำนวนที่กำหนดแล้ว" },
    };

    public static string GetText(string key)
    {
        if (data.TryGetValue(key, out string value))
        {
            return value;
        }

        // Falling back to the key means a missing entry shows the raw key instead of failing, but
        // a null key makes TryGetValue throw ArgumentNullException.
        return key;
    }
}

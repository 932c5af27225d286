public static class GameConfig
{
    // Sent as login_with_token_v3's wait_enter_packet byte: 1, this client sends user_enter_game_new once online.
    public static readonly uint MinCompatibleClientVerion = 1;
}

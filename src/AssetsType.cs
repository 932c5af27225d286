/// <summary>
/// Names asset categories such as avatars, backgrounds, sounds, chat parts and configs.
/// </summary>
public enum AssetsType {
    Avatar,
    BG,
    BGM,
    CG,
    MiniCG,
    Character,
    CharacterSprite,
    Sound,
    Sticker,
    StickerSprite,
    Gallery,
    Cover,
    Chat,
    ChatBackground,
    ChatHeader,
    ChatBubbleDecoration,
    ChatScreen,
    Configs,
    RelationIcon,
    ChatFrame,
    ChatFrameSprite,
};

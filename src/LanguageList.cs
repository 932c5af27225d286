/*
 * Binds the generic list base to Language values; it adds no behavior of its own.
 */
using static Database;

public class LanguageList : UIListBase<Language>
{
    
}

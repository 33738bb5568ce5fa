/*
 * Opens the battle scene's chat, yields on a line from a left portrait and then a reply from a
 * right portrait, and closes without waiting.
 */
using UnityEngine;
using System.Collections;

public class ChatTest : Script {
    public IEnumerator StartMission() {
        var chat = BattleScene.current.OpenChat();
        yield return chat.SpeakLeft("face_robber", "Р\u00ADР№, РІС‹! Р“РѕСЂСЃС‚РєР° СЃР»Р°Р±Р°РєРѕРІ. Рђ РЅСѓ-РєР°\r\nРІС‹РІРѕСЂР°С‡РёРІР°Р№С‚Рµ РєР°СЂРјР°РЅС‹!");
        yield return chat.SpeakRight("face_hero_knight", "РЎРїРѕРєРѕР№РЅРѕ. РЎРІРѕСЂРµ Р±Р°РЅРґРёС‚РѕРІ РЅРµ \r\nСЃРїСЂР°РІРёС‚СЊСЃСЏ СЃ РЅР°РјРё. Рљ РѕСЂСѓР¶РёСЋ!");
        chat.Close();
    }
}

// The host's screen: a status line, a line for each panel that is up, then the board drawn from the active cubes.
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class HostScreen
{
    public static string Render()
    {
        GameController game = GameController.instance;
        var text = new StringBuilder();
        Image hint = Field<Image>(game, "hintImage");
        // The animator's State integer is cast to GameController.UIState so that the state's name
        // prints; an integer with no matching member prints as the number.
        text.Append("state=").Append((GameController.UIState)Field<Animator>(game, "uiAnimator").GetInteger("State"));
        text.Append(" score=").Append(Field<JuicyTextMeshPro>(game, "scoreText").GetComponent<TMPro.TextMeshProUGUI>().text);
        text.Append(" best=").Append(GameDataManager.TopScore);
        // In the scene SceneBuilder makes, the hint sprites are named after the HintType values,
        // so this shows which hint the image holds.
        text.Append(" hint=").Append(hint.gameObject.activeSelf ? hint.sprite.name : "none");
        // Any volume above zero counts as on.
        text.Append(" sound=").AppendLine(AudioListener.volume > 0 ? "on" : "off");

        UIManager ui = Field<UIManager>(game, "uiManager");
        // Uses activeSelf, not alpha, so [menu] is listed while the panel fades and until
        // UIManager.PanelOut deactivates it.
        if (Field<CanvasGroup>(ui, "menuPanel").gameObject.activeSelf)
        {
            text.Append("[menu]");
            var last = Field<TMPro.TextMeshProUGUI>(ui, "lastScoreText");
            // Last and best appear only when UIManager.PanelIn ran with showResult true.
            if (last.gameObject.activeSelf)
            {
                text.Append(" last=").Append(last.text).Append(" best=").Append(Field<TMPro.TextMeshProUGUI>(ui, "bestScoreText").text);
            }
            if (Field<GameObject>(game, "removeAdsButton").activeSelf)
            {
                text.Append(" [remove ads]");
            }
            text.AppendLine();
        }
        Animator tutorial = Field<Animator>(game, "tutorialAnimator");
        // The tutorial line needs both the active object and the animator's TutorialOn bool.
        if (tutorial.gameObject.activeSelf && tutorial.GetBool("TutorialOn"))
        {
            text.AppendLine("[tutorial]");
        }
        ContinueCheck continueCheck = Field<ContinueCheck>(game, "continueCheck");
        if (Field<GameObject>(continueCheck, "panel").activeSelf)
        {
            text.Append("[continue? ").Append(Field<TMPro.TextMeshProUGUI>(continueCheck, "countText").text).AppendLine("]");
        }
        if (Field<CanvasGroup>(game, "loadingPanel").gameObject.activeSelf)
        {
            text.AppendLine("[loading]");
        }
        if (Field<TMPro.TextMeshProUGUI>(game, "bonusText").gameObject.activeSelf)
        {
            text.AppendLine("[bonus]");
        }

        // board is indexed [column, row] and starts with every cell '.'.
        int size = game.gameSize;
        var board = new char[size, size];
        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                board[x, y] = '.';
            }
        }
        Transform environment = Field<Transform>(game, "environment");
        foreach (Cube cube in Object.FindObjectsOfType<Cube>())
        {
            Vector3 p = cube.transform.localPosition;
            // A cell is read from the rounded x and z of localPosition, the reverse of
            // Coordinate.ToVector3; a cube in mid-tween lands on its nearest cell.
            int x = Mathf.RoundToInt(p.x);
            int y = Mathf.RoundToInt(p.z);
            // FindObjectsOfType skips inactive objects, so pooled cubes are not drawn; only direct
            // children of environment that lie inside the grid are drawn.
            if (cube.transform.parent == environment && x >= 0 && y >= 0 && x < size && y < size)
            {
                // The checks run in order: Player P, bonus Block X, Block B, Bomb o, and any other
                // cube '+'. When two cubes round to one cell, the one found later wins.
                board[x, y] = cube is Player ? 'P' : cube is Block block ? (block.isBonus ? 'X' : 'B') : cube is Bomb ? 'o' : '+';
            }
        }
        // Rows print from the highest y down, so Coordinate.Up points to the top of the printout.
        for (int y = size - 1; y >= 0; y--)
        {
            for (int x = 0; x < size; x++)
            {
                text.Append(board[x, y]);
            }
            text.AppendLine();
        }
        return text.ToString();
    }

    /// <summary>
    /// Reads a component's serialized field, as the Unity editor shows it.
    /// </summary>
    public static T Field<T>(object owner, string name)
    {
        // GetField searches the runtime type; private fields declared on a base class are not
        // found. An unknown name makes GetValue fail on null, and a wrong T fails the cast.
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
    }
}

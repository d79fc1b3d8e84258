/*
 * Runs the scene's tween-driven transitions: a finished floor sinking as the next grid rises, the
 * game-over view and its reset to the main menu, showing a ranking creation and returning from it,
 * restarting from a checkpoint or temporary save, and the perfect-floor effect. Each transition is
 * a chain. One step starts a tween or a timed Invoke, and the next step runs from that tween's
 * onFinished callback or from the Invoke, so the steps must run in that order.
 * GameManager.nowFloor drives most positions. The loadTempData and isForcePerfect fields carry a
 * choice from a chain's public entry point to its later steps.
 */
using UnityEngine;

public class GameAnimationController : MonoBehaviour
{

    [SerializeField]
    GameManager gameManager;
    [SerializeField]
    PlayerControl playerControl;
    [SerializeField]
    GridsManager gridsManager;
    [SerializeField]
    SquareBuilder squareBuilder;
    [SerializeField]
    TweenPosition floorBase;
    [SerializeField]
    TweenPosition floorBase2;
    [SerializeField]
    Transform floors;
    [SerializeField]
    GameCamera gameCamera;
    [SerializeField]
    TweenPosition movePoint;
    [SerializeField]
    GameMainMenu gameMainMenu;
    [SerializeField]
    GamePlayingMenu gamePlayingMenu;
    [SerializeField]
    GameRankingMenu gameRankingMenu;
    [SerializeField]
    SquareRecorder squareRecorder;
    [SerializeField]
    TransparentControl[] fog_transparentControls;
    [SerializeField]
    GameAudio gameAudio;
    [SerializeField]
    PerfectAnimation perfectAnimation;
    [SerializeField]
    CameraRotate cameraRotate;

    [SerializeField]
    TweenPosition theme01_ParticleSystem_TweenPosition;

    [SerializeField]
    GameTutorial gameTutorial;

    /// <summary>
    /// Set by PlayStartAtCheckPointAnimation and read later by BuildSquareAndSetGrids and
    /// StartGame, which run from tween callbacks and cannot take it as an argument.
    /// </summary>
    bool loadTempData;

    #region PlayDroppingAnimation

    /// <summary>
    /// Plaies the floor drop animation.
    /// </summary>
    public void PlayFloorDropAnimation()
    {
        // Invoke finds the method by its name string, so renaming CloseAllGridsCollider silently
        // breaks the chain.
        Invoke("CloseAllGridsCollider", 0.5f);
    }

    /// <summary>
    /// Closes all grids collider.
    /// </summary>
    void CloseAllGridsCollider()
    {
        //停止碰撞
        gridsManager.CloseAllGridsCollider();

        //播放上升音效
        gameAudio.PlayFloorUpSound();

        //格子下降
        gridsManager.AllGridsDown(true);

        // SetFloorParent, and through it Drop, runs 0.5 s after the grids start lowering and the
        // built floor's own tween starts.
        Invoke("SetFloorParent", 0.5f);

        Debug.Log("squareBuilder.floor.GetComponent<TweenPosition>().PlayForward();");
        squareBuilder.floor.GetComponent<TweenPosition>().PlayForward();
    }

    public void HideAllGrids()
    {
        gridsManager.HideAllGrids();
    }

    /// <summary>
    /// Sets the floor parent.
    /// </summary>
    public void SetFloorParent()
    {
        Debug.Log("SetFloorPraent");
        // Moves the just-built floor under floors. MoveIn later destroys the
        // TweenPosition-carrying children of this container.
        squareBuilder.floor.parent = floors.transform;

        Drop();
    }

    /// <summary>
    /// Drop
    /// </summary>
    void Drop()
    {
        // Added as one-shot, so GridsUp fires once when this drop ends and does not stay on
        // floorBase for the later chains that reuse it with other callbacks.
        EventDelegate.Add(floorBase.onFinished, GridsUp, true);

        // Lowers floorBase by one unit from the previous floor's height. With nowFloor 3 it tweens
        // y from -4 to -5. At nowFloor 0 the clamp makes both ends -2, so nothing moves.
        floorBase.from = new Vector3(0, -1 * (GameManager.nowFloor - 1 < 0 ? 0 : GameManager.nowFloor - 1) - 2, 0);
        floorBase.to = new Vector3(0, -1 * GameManager.nowFloor - 2, 0);
        floorBase.duration = 0.5f;
        floorBase.ResetToBeginning();
        floorBase.PlayForward();
    }

    /// <summary>
    /// Grids up
    /// </summary>
    public void GridsUp()
    {
        // Floor 0 uses its own grid material and every higher floor shares the other one. MoveIn
        // and FloorBaseUp2 make the same choice.
        if (GameManager.nowFloor == 0)
        {
            gridsManager.SetAllGridsToFloor00Material();
        }
        else
        {
            gridsManager.SetAllGridsToFloorOtherMaterial();
        }

        // Grids sit at nowFloor + 2, mirroring floorBase at -nowFloor - 2. For example, floor 3
        // puts the grids at y 5.
        gridsManager.transform.localPosition = new Vector3(0, 1 * GameManager.nowFloor + 2, 0);
        gridsManager.ShowGrids();

        //播放上升音效
        gameAudio.PlayFloorUpSound();

        gridsManager.AllGridsUp(true);
        // Colliders reopen 0.5 s after the rise starts. They were closed in CloseAllGridsCollider,
        // so grids cannot be hit while still moving up.
        Invoke("OpenAllGridsColliderAndCheck", 0.5f);
    }

    /// <summary>
    /// Opens the grids collider.
    /// </summary>
    public void OpenAllGridsColliderAndCheck()
    {
        //格子停止升降
        gridsManager.OpenAllGridsCollider();

        //檢查新一層可不可玩
        gameManager.CheckNewFloorHasVacant();

        // Reached at the end of the normal drop chain and, through OpenAllGridsColliderAndCheck2,
        // at the end of a non-forced perfect.
        gameTutorial.ShowTutorial02();
    }

    #endregion PlayDroppingAnimation

    #region PlayGameOverAnimation

    /// <summary>
    /// Plaies the game over animation.
    /// </summary>
    public void PlayGameOverAnimation()
    {
        //格子下降
        gridsManager.AllGridsDown(true);

        // Zoom grows 0.585 per floor but never drops below 10.37. Floor 10 gives 10.37 + 5.85 -
        // 4.5 = 11.72, while any floor up to 7 stays at 10.37.
        float cameraMove = 10.37f + GameManager.nowFloor * 0.585f - 4.5f;
        cameraMove = cameraMove < 10.37f ? 10.37f : cameraMove;
        gameCamera.Zoom(cameraMove);//设置照相机

        floorBase2.from = new Vector3(0, floorBase2.transform.localPosition.y, 0);
        // Target y is 0.4 - 0.77 * nowFloor, capped at -2. Floor 3 gives -1.91, which is capped to
        // -2, and floor 10 gives -6.9. The tween starts from the current y, so it continues from
        // wherever floorBase2 is.
        float yIndex = -2 + -0.77f * GameManager.nowFloor + 2.4f;
        yIndex = yIndex > -2 ? -2 : yIndex;//floors高度不大于-2
        floorBase2.to = new Vector3(0, yIndex, 0);
        floorBase2.ResetToBeginning();
        floorBase2.PlayForward();//地板下降

        StartRotateCamera();

        theme01_ParticleSystem_TweenPosition.PlayForward();
    }

    /// <summary>
    /// Resets the camera.
    /// </summary>
    public void PlayGameResetAnimation()
    {
        // Three things start at once: the camera reset, floorBase2 rising back to -2, and the
        // move-out that leads to MoveIn and then the main menu.
        gameCamera.Reset();
        FloorBaseUp();
        MoveOut();
    }

    /// <summary>
    /// Floors the base up.
    /// </summary>
    void FloorBaseUp()
    {
        floorBase2.from = new Vector3(0, floorBase2.transform.localPosition.y, 0);
        floorBase2.to = new Vector3(0, -2, 0);
        floorBase2.ResetToBeginning();
        floorBase2.PlayForward();//地板上升
    }

    /// <summary>
    /// Moves out.
    /// </summary>
    void MoveOut()
    {
        //fog半透明
        HideFogTransparent();

        //停止碰撞
        gridsManager.CloseAllGridsCollider();

        // One-shot, so MoveIn runs only after this move-out ends. MoveIn then gives the same
        // movePoint ShowGameMainMenu as its callback.
        EventDelegate.Add(movePoint.onFinished, MoveIn, true);

        movePoint.from = new Vector3(0, 0, 0);
        // movePoint leaves toward (-30, 0, 30). MoveIn brings it back from the opposite side, (30,
        // 0, -30), so the scene exits one way and returns from the other.
        movePoint.to = new Vector3(-30, 0, 30);
        movePoint.ResetToBeginning();
        movePoint.PlayForward();//移动MovePoint
    }

    /// <summary>
    /// Moves in.
    /// </summary>
    public void MoveIn()
    {
        if (GameManager.nowFloor == 0)
        {
            gridsManager.SetAllGridsToFloor00Material();
        }
        else
        {
            gridsManager.SetAllGridsToFloorOtherMaterial();
        }

        // Destroys every object under floors that carries a TweenPosition, including floors
        // reparented by SetFloorParent, walking the array backwards. The grids then return to y 2,
        // the floor-0 height.
        TweenPosition[] _tweenPositions = floors.GetComponentsInChildren<TweenPosition>();
        for (int i = _tweenPositions.Length - 1; i >= 0; i--)
        {
            Destroy(_tweenPositions[i].gameObject);
        }

        gridsManager.transform.localPosition = new Vector3(0, 2, 0);
        gridsManager.gameObject.SetActive(true);
        gridsManager.Reset();

        EventDelegate.Add(movePoint.onFinished, ShowGameMainMenu, true);

        movePoint.from = new Vector3(30, 0, -30);
        movePoint.to = new Vector3(0, 0, 0);
        movePoint.ResetToBeginning();
        movePoint.PlayForward();//移动MovePoint

        ResetRotateCamera();
    }

    /// <summary>
    /// Shows the game main menu.
    /// </summary>
    public void ShowGameMainMenu()
    {
        //fog顯示
        ShowFogTransparent();
        gridsManager.OpenAllGridsCollider();
        gameMainMenu.OpenMenu();
        gameMainMenu.FadeInMenu();
        theme01_ParticleSystem_TweenPosition.PlayReverse();
    }

    #endregion PlayGameOverAnimation

    #region PlayShowRankingCreationAnimation

    /// <summary>
    /// Plaies the show ranking creation animation.
    /// </summary>
    /// <param name="_floor">Floor.</param>
    public void PlayShowRankingCreationAnimation(int _floor)
    {
        // Same zoom and floorBase2 math as PlayGameOverAnimation, but driven by the given floor
        // count instead of GameManager.nowFloor. For example, _floor 20 gives zoom 17.57 and
        // target y -15.0.
        float cameraMove = 10.37f + _floor * 0.585f - 4.5f;
        cameraMove = cameraMove < 10.37f ? 10.37f : cameraMove;
        gameCamera.Zoom(cameraMove);//设置照相机

        floorBase2.from = new Vector3(0, floorBase2.transform.localPosition.y, 0);
        float yIndex = -2 + -0.77f * _floor + 2.4f;
        yIndex = yIndex > -2 ? -2 : yIndex;//floors高度不大于-2
        floorBase2.to = new Vector3(0, yIndex, 0);
        floorBase2.ResetToBeginning();
        floorBase2.PlayForward();//地板下降
        StartRotateCamera();
        theme01_ParticleSystem_TweenPosition.PlayForward();
    }

    /// <summary>
    /// Resets the camera.
    /// </summary>
    public void PlayShowCreationMenuToRaningMenuAnimation()
    {
        gameCamera.Reset();
        // Unlike PlayGameResetAnimation, the return here is triggered by floorBase2 finishing in
        // FloorBaseUp3 rather than by movePoint, and MoveOut2 leaves grid colliders untouched.
        FloorBaseUp3();
        MoveOut2();
        theme01_ParticleSystem_TweenPosition.PlayReverse();
    }

    /// <summary>
    /// Floors the base up.
    /// </summary>
    void FloorBaseUp3()
    {
        // One-shot: ShowRankingMainMenu runs once floorBase2 reaches -2.
        EventDelegate.Add(floorBase2.onFinished, ShowRankingMainMenu, true);

        floorBase2.from = new Vector3(0, floorBase2.transform.localPosition.y, 0);
        floorBase2.to = new Vector3(0, -2, 0);
        floorBase2.ResetToBeginning();
        floorBase2.PlayForward();//地板上升
    }

    /// <summary>
    /// Moves out.
    /// </summary>
    void MoveOut2()
    {
        //fog半透明
        HideFogTransparent();

        // No onFinished callback is added here, so movePoint stays at (-30, 0, 30) until
        // ShowRankingMainMenu puts it back at the origin.
        movePoint.from = new Vector3(0, 0, 0);
        movePoint.to = new Vector3(-30, 0, 30);
        movePoint.ResetToBeginning();
        movePoint.PlayForward();//移动MovePoint
        ResetRotateCamera();
    }

    /// <summary>
    /// Shows the ranking main menu.
    /// </summary>
    public void ShowRankingMainMenu()
    {
        // Clears the shown creation, then returns the grids, movePoint and floorBase to their idle
        // places. floorBase is parked at -35, the same target PlayFloorBaseDownAnimation uses.
        CleanSquare();
        gridsManager.transform.localPosition = new Vector3(0, 2, 0);
        gridsManager.gameObject.SetActive(true);
        movePoint.transform.localPosition = new Vector3(0, 0, 0);
        floorBase.transform.localPosition = new Vector3(0, -35, 0);
        ShowFogTransparent();
        gameRankingMenu.OpenMenu();
        gameRankingMenu.FadeInMenu();
    }

    public void OpenGridsManager()
    {
        gridsManager.gameObject.SetActive(true);
    }

    #endregion PlayShowRankingCreationAnimation

    #region Start Again

    /// <summary>
    /// Plaies the start at check point animation.
    /// </summary>
    public void PlayStartAtCheckPointAnimation(bool _loadTempData)
    {
        // Must be stored before FloorBaseDown, because its callback chain reads the field rather
        // than a parameter.
        this.loadTempData = _loadTempData;

        //fog半透明
        HideFogTransparent();

        //floor base下降
        FloorBaseDown();
    }

    /// <summary>
    /// Floors the base down.
    /// </summary>
    void FloorBaseDown()
    {
        // floorBase drops from -2 to -40 while the fog fades. The stack is rebuilt only when this
        // drop finishes.
        EventDelegate.Add(floorBase.onFinished, BuildSquareAndSetGrids, true);

        floorBase.from = new Vector3(0, -2, 0);
        floorBase.to = new Vector3(0, -40, 0);
        floorBase.duration = 0.5f;
        floorBase.ResetToBeginning();
        floorBase.PlayForward();
    }

    /// <summary>
    /// Sets the check point floor.
    /// </summary>
    public void BuildSquareAndSetGrids()
    {
        // The saved string is split on '+'. Segment 0 holds floor records, segment 1 holds grid
        // data, and segment 2, read only for temp data, holds square data.
        string[] _readFloorInArray;

        if (loadTempData)
        {
            _readFloorInArray = PlayerInformation.GetTempSquareStack().Split('+');
        }
        else
        {
            _readFloorInArray = PlayerInformation.GetSquareStackCheckPoint().Split('+');
        }

        int _nowFloor = 0;

        if (_readFloorInArray[0].Length > 0)
        {
            // The floor number is the third '|' field of segment 0. An empty segment 0 leaves the
            // game at floor 0.
            _nowFloor = int.Parse(_readFloorInArray[0].Split('|')[2]);

            if (loadTempData)
            {
                // A temp-save value is reduced by one before use, so a stored 6 resumes at floor
                // 5.
                _nowFloor--;
            }
        }

        // Set before FloorBaseUp2 and StartGame, which read GameManager.nowFloor.
        GameManager.nowFloor = _nowFloor;

        squareRecorder.floorInfos = squareRecorder.StringConversionToData(_readFloorInArray[0], true);

        gridsManager.GridStringDataConversionToDataAndSetGrid(_readFloorInArray[1]);

        squareRecorder.Build(squareRecorder.floorInfos, false, loadTempData);

        if (loadTempData)
        {
            squareBuilder.SquaresStringDataConversionToDataAndSetSquares(_readFloorInArray[2]);
        }

        // floorBase is placed 40 below its resting height so that FloorBaseUp2 can raise it. Floor
        // 5 puts it at -47 and tweens it up to -7, with the grids at 7.
        floorBase.transform.localPosition = new Vector3(0, -1 * _nowFloor - 42, 0);
        gridsManager.transform.localPosition = new Vector3(0, 1 * _nowFloor + 2, 0);

        //fog顯示
        ShowFogTransparent();
        FloorBaseUp2();
    }

    /// <summary>
    /// Floors the base up2.
    /// </summary>
    void FloorBaseUp2()
    {
        if (GameManager.nowFloor == 0)
        {
            Debug.Log("GameManager.nowFloor == 0");
            gridsManager.SetAllGridsToFloor00Material();
        }
        else
        {
            Debug.Log("GameManager.nowFloor != 0");
            gridsManager.SetAllGridsToFloorOtherMaterial();
        }

        // One-shot: StartGame runs once after this rise.
        EventDelegate.Add(floorBase.onFinished, StartGame, true);

        floorBase.from = new Vector3(0, floorBase.transform.localPosition.y, 0);
        floorBase.to = new Vector3(0, -1 * GameManager.nowFloor - 2, 0);
        floorBase.duration = 0.5f;
        floorBase.ResetToBeginning();
        floorBase.PlayForward();
    }

    /// <summary>
    /// Starts the game.
    /// </summary>
    void StartGame()
    {
        //介面啟動
        gamePlayingMenu.OpenMenu();
        // Recomputes the difficulty from the loaded floor before SetTips, so the tip names the
        // checkpoint that follows this floor.
        gamePlayingMenu.SetDiffectLevel(GameManager.nowFloor);
        gamePlayingMenu.SetNowFloor(GameManager.nowFloor);
        gamePlayingMenu.SetTips();

        if (loadTempData)
        {
            // For temp data, the last built floor is handed to squareBuilder before
            // Initialize(true) runs.
            squareRecorder.SetLastFloorGOToSquareBuilder();
        }

        squareBuilder.Initialize(loadTempData);

        //開啟playerController
        playerControl.OpenPlayerController();
    }

    #endregion Start Again

    #region PlayPrefeatAnimation

    /// <summary>
    /// Plaies the perfect animation.
    /// </summary>
    public void PlayPerfectAnimation(bool _isForcePerfect = false)
    {
        // Kept in a field because SetFloorPraent2, Drop2 and OpenAllGridsColliderAndCheck2 run
        // later from Invoke and callbacks.
        isForcePerfect = _isForcePerfect;

        //格子下降
        gridsManager.AllGridsDown(true);

        gameAudio.PlayFloorUpSound();

        // A forced perfect skips the built floor's tween, its reparenting and the floorBase drop,
        // and goes to Perfect after 0.5 s. It also never reopens colliders or checks the new
        // floor.
        if (!isForcePerfect)
        {
            squareBuilder.floor.GetComponent<TweenPosition>().PlayForward();
        }

        // Name-based Invoke, so this string must match the method name exactly, spelling included.
        Invoke("SetFloorPraent2", 0.5f);
    }

    /// <summary>
    /// Sets the floor praent2.
    /// </summary>
    public void SetFloorPraent2()
    {
        if (!isForcePerfect)
        {
            squareBuilder.floor.parent = floors.transform;
        }

        Drop2();
    }

    /// <summary>
    /// Drop
    /// </summary>
    void Drop2()
    {
        if (isForcePerfect)
        {
            Perfect();
        }
        else
        {
            EventDelegate.Add(floorBase.onFinished, Perfect, true);

            floorBase.from = new Vector3(0, -1 * (GameManager.nowFloor - 1 < 0 ? 0 : GameManager.nowFloor - 1) - 2, 0);
            floorBase.to = new Vector3(0, -1 * GameManager.nowFloor - 2, 0);
            floorBase.duration = 0.5f;
            floorBase.ResetToBeginning();
            floorBase.PlayForward();
        }
    }

    private bool isForcePerfect;

    /// <summary>
    /// Plays the perfect effect.
    /// </summary>
    void Perfect()
    {
        gridsManager.transform.localPosition = new Vector3(0, 1 * GameManager.nowFloor + 2, 0);
        // The effect sits half a unit above the finished floor. At nowFloor 4 it goes to (2.5,
        // 4.5, 2.5) while the grids move to y 6.
        perfectAnimation.transform.localPosition = new Vector3(2.5f, 1 * (GameManager.nowFloor - 1) + 1.5f, 2.5f);
        perfectAnimation.PlayAnimation(OpenAllGridsColliderAndCheck2);
    }

    /// <summary>
    /// Opens the all grids collider and check2.
    /// </summary>
    void OpenAllGridsColliderAndCheck2()
    {
        gridsManager.Perfect();
        gridsManager.ShowGrids();

        if (!isForcePerfect)
        {
            OpenAllGridsColliderAndCheck();
        }
    }

    #endregion PlayPrefeatAnimation

    #region PlayFloorBaseMoveAnimation

    /// <summary>
    /// Plaies the floor base down animation.
    /// </summary>
    public void PlayFloorBaseDownAnimation()
    {
        //停止碰撞
        gridsManager.CloseAllGridsCollider();

        // Slides floorBase from its current position down to -35 over 1 s with colliders closed.
        // PlayFloorBaseUpAnimation reverses this and reopens the colliders when it finishes.
        floorBase.from = new Vector3(0, floorBase.transform.localPosition.y, 0);
        floorBase.to = new Vector3(0, -35, 0);
        floorBase.duration = 1f;
        floorBase.ResetToBeginning();
        floorBase.PlayForward();
    }

    /// <summary>
    /// Plaies the floor base up animation.
    /// </summary>
    public void PlayFloorBaseUpAnimation()
    {
        EventDelegate.Add(floorBase.onFinished, OpenAllGridsCollider, true);

        floorBase.from = new Vector3(0, floorBase.transform.localPosition.y, 0);
        floorBase.to = new Vector3(0, -2, 0);
        floorBase.duration = 1f;
        floorBase.ResetToBeginning();
        floorBase.PlayForward();
    }

    /// <summary>
    /// Opens the all grids collider.
    /// </summary>
    public void OpenAllGridsCollider()
    {
        gridsManager.OpenAllGridsCollider();
    }

    #endregion PlayFloorBaseMoveAnimation

    /// <summary>
    /// Cleans the square.
    /// </summary>
    void CleanSquare()
    {
        squareRecorder.CleanSquare();
    }

    void HideFogTransparent()
    {
        foreach (TransparentControl fog in fog_transparentControls)
        {
            // Fog fades to 0 over 0.25 s when a scene is left, and ShowFogTransparent brings it
            // back to 1 over 0.5 s.
            fog.to = 0f;
            fog.duration = 0.25f;
            fog.Play();
        }
    }

    void ShowFogTransparent()
    {
        foreach (TransparentControl fog in fog_transparentControls)
        {
            fog.to = 1f;
            fog.duration = 0.5f;
            fog.Play();
        }
    }

    void StartRotateCamera()
    {
        cameraRotate.Rotate();
    }

    void ResetRotateCamera()
    {
        cameraRotate.Reset();
    }
}

/*
 * Runs a drag-to-rotate puzzle on a sphere: for each entry of m_starPoses a set of star sprites is
 * laid out, given random depth, and the sphere is turned to a random angle, and the player drags
 * to turn it back until all three local Euler angles fall below CORRECT_RANGE. Start builds the
 * first figure, but DoUpdate only reacts once GenerateFigure has set ReadyToRotate and
 * EnableMinigame's 0.5 s timer has set m_boolCanStart. Each solved figure goes through
 * OnFigureDone, which plays the lamp sequences, advances m_currentFigure and either builds the
 * next figure or, after the last one, fades the stars and raises onWin. A LineRenderer on sprt2
 * joins the stars in list order, and starsOpacity fades it and the stars together.
 */
using System;
using MelsaZa;
using UnityEngine;
using System.Collections.Generic;

public class mg_15_sphere : GameElement
{
    private const int MAX_ROTATE_ANGLE = 70; // Максимальное отклонение координат в градусах
    private const int CORRECT_RANGE = 10; // Диапазон для срабатывания авто-коррекции
    
    /// <summary>
    /// Read-only alias of m_stars, used by ActivateStars.
    /// </summary>
    private List<Sprite> stars { get { return m_stars; }}
    /// <summary>
    /// Fade actions name this property as their target. The getter reads the line's material alpha,
    /// falling back to the main star's material when no line exists yet. The setter writes the line
    /// alpha and every star's opacity.
    /// </summary>
    public float starsOpacity {
        get {
            if (lineRenderer != null)
            {
                return lineRenderer.sharedMaterial.color.a;
            }
            else
            {
                return m_starMain.renderer.sharedMaterial.color.a;
            }
        }
        set {
            float t_op = value;
            if (lineRenderer != null)
            {
                Color color = lineRenderer.sharedMaterial.color;
                color.a = t_op;
                lineRenderer.sharedMaterial.color = color;
            }
            if (m_stars != null)
            {
                foreach (Sprite star in m_stars)
                {
                    star.opacity = t_op;
                }
            }
        }
    }
    /// <summary>
    /// Star sprites of the current figure. Index 0 is m_starMain and the rest are clones, rebuilt
    /// by GenerateStars for each figure.
    /// </summary>
    [SerializeField]
    private List<Sprite> m_stars;
    [SerializeField]
    private Sprite m_starMain;
    [SerializeField]
    private Sprite sprt2;
    /// <summary>
    /// One point path per figure. Its length is the number of figures to solve.
    /// </summary>
    [SerializeField]
    private MelsaZa.PathVector3[] m_starPoses;
    [SerializeField]
    private CompositionSequence m_areaGoOut;
    [SerializeField]
    private CompositionSequence m_areaIdle;
    [SerializeField]
    private CompositionSequence[] m_areaGlow;
    /// <summary>
    /// Per-figure sequences, indexed by m_currentFigure. OnFigureDone calls PlayLampMoving with the
    /// already advanced index, which after the last figure equals m_starPoses.Length, so
    /// m_solutions, m_lampMove and m_lampReflectionMove are read at that index as well.
    /// </summary>
    [SerializeField]
    private CompositionSequence[] m_solutions;
    [SerializeField]
    private CompositionSequence[] m_lampMove;
    [SerializeField]
    private CompositionSequence[] m_lampIdle;
    [SerializeField]
    private CompositionSequence[] m_lampReflectionMove;
    [SerializeField]
    private CompositionSequence[] m_lampReflectionIdle;

    /// <summary>
    /// Raised once, when m_areaGoOut finishes after the last figure.
    /// </summary>
    public Action onWin;
    public Action onLampMove;
    
    /// <summary>
    /// Index of the figure being solved. It is advanced only by OnFigureDone.
    /// </summary>
    private int m_currentFigure;
    private LineRenderer lineRenderer;
    private float m_radius;
    /// <summary>
    /// Set when the current figure snaps into place. It blocks further dragging until
    /// GenerateFigure clears it.
    /// </summary>
    private bool m_win;
    /// <summary>
    /// Makes ActivateStars run from DoUpdate only on the first active frame. Later figures activate
    /// inside GenerateFigure instead.
    /// </summary>
    private bool m_gameActivated;
    private bool m_isDrag;
    /// <summary>
    /// Set at the end of GenerateFigure and cleared 1.5 s after a solve, which is what stops
    /// DoUpdate handling input after the last figure.
    /// </summary>
    private bool ReadyToRotate;
    private bool m_boolCanStart;
    
    private Vector3 m_containerRotation;
    private Vector3 m_earlyContainerAngle;
    /// <summary>
    /// Last per-frame rotation step from easeDegrees. While it is nonzero, the sphere keeps easing
    /// toward its target after the button is released.
    /// </summary>
    private Vector2   delta = Vector2.zero;
    private Vector2?  m_startContainerRotation = new Vector2(); // стартовое значение вращения сферы
    private Vector2   m_containerTargetRotation = new Vector2(); // конечное значение вращения сферы
    private Vector3   m_prevAngl = Vector3.zero; // для трека, куда мы свайпаем камеру в этот момент
    /// <summary>
    /// Cleared to null on release. That lets the easing branch skip recomputing the target.
    /// </summary>
    private Vector3?  m_startDragPoint = new Vector3();

    public override void Awake()
    {
        // All composition sequences start hidden. EnableMinigame and PlayLampMoving reveal them
        // per figure.
        base.Awake();
        
        m_areaGoOut.StopAndHide();
        m_areaIdle.StopAndHide();
        foreach (var s in m_solutions) s.StopAndHide();
        foreach (var s in m_lampMove) s.StopAndHide();
        foreach (var s in m_lampIdle) s.StopAndHide();
        foreach (var s in m_areaGlow) s.StopAndHide();
        foreach (var s in m_lampReflectionMove) s.StopAndHide();
        foreach (var s in m_lampReflectionIdle) s.StopAndHide();
    }

    public virtual void Start()
    {
        // The radius bounds the random star depth in GenerateFigure.
        m_radius = GetComponent<SphereCollider>().radius;
        GenerateFigure(m_starPoses[m_currentFigure]);
    }

    public void EnableMinigame()
    {
        // Показываем все обертки
        m_areaIdle.ShowAndPlay();
        m_solutions[m_currentFigure].Show();
        m_lampMove[m_currentFigure].Show();
        m_lampReflectionMove[m_currentFigure].Show();
        
        // The delay gates DoUpdate through m_boolCanStart, so no drag is accepted before the first
        // lamp move starts.
        AddTimer (0.5f, t => {
            m_boolCanStart = true;
            PlayLampMoving (m_currentFigure);

        });
    }

    /// <summary>
    /// Lights the glow for the finished figure and hides its lamp and solution sequences. It then
    /// advances the index and plays the next lamp move, whose callback either finishes the game or
    /// swaps in the next figure.
    /// </summary>
    private void OnFigureDone()
    {
        // Огонек зажигается
        m_areaGlow[m_currentFigure].ShowAndPlay();
        m_lampMove[m_currentFigure].StopAndHide();
        m_lampReflectionMove[m_currentFigure].StopAndHide();
        m_solutions[m_currentFigure].Hide();
        m_lampIdle[m_currentFigure].Hide();
        m_lampReflectionIdle[m_currentFigure].Hide();
        // Incremented before PlayLampMoving, so the lamp sequences for the next index play here,
        // including the extra one at index m_starPoses.Length.
        m_currentFigure ++;
        PlayLampMoving (m_currentFigure, ()=>{
            // Двигаем лампу
            if(m_currentFigure == m_starPoses.Length)
            {
                // Закончили
                RunAction(Actions.FloatAction.Create("starsOpacity", this, 1f, starsOpacity, 0f));
                // After the last figure the idle area gives way to the go-out sequence, and onWin
                // waits for its end.
                m_areaIdle.StopAndHide();
                m_areaGoOut.ShowAndPlay();
                m_areaGoOut.onFinish = a => {
                    if(onWin != null) onWin();
                };
            }
            else
            {
                // Задержка для появления newOne
                float timeForMoveStarsDisappear = 0.5f;
                // Stars and line fade out over 0.5 s before GenerateFigure rebuilds them, so the
                // old figure never visibly jumps to the new layout.
                var fadeOutStars = Actions.FloatAction.Create("starsOpacity", this, timeForMoveStarsDisappear, starsOpacity, 0f);
                var chainActions = Actions.Sequence.Create(
                    fadeOutStars,
                    Actions.CallFunc.Create(() => {
                        GenerateFigure(m_starPoses[m_currentFigure]);
                    })
                );
                RunAction(chainActions);
            }
        });
    }

    /// <summary>
    /// Shows and plays the solution and lamp sequences for index. When each move sequence ends, it
    /// hands over to the matching idle sequence, but only if index is still the current figure and
    /// an idle entry exists. onFinish runs after a fixed 1 s timer, independent of the sequence
    /// lengths.
    /// </summary>
    private void PlayLampMoving (int index, Action onFinish= null)
    {
        if (onLampMove != null) {
            onLampMove ();
        }
        m_solutions[index].ShowAndPlay();
        m_lampMove[index].ShowAndPlay();
        // The length check lets the final lamp move, at index m_starPoses.Length, end without an
        // idle loop when m_lampIdle has no entry for it.
        m_lampMove[index].onFinish = a=>{
            if (index < m_lampIdle.Length) {
                m_lampMove[index].Hide();
                if (index == m_currentFigure) {
                    m_lampIdle [index].ShowAndPlay ();
                }
            }
        };
        m_lampReflectionMove[index].ShowAndPlay();
        m_lampReflectionMove[index].onFinish = a=>{
            if (index < m_lampReflectionIdle.Length) {
                m_lampReflectionMove[index].Hide();
                if (index == m_currentFigure) {
                    m_lampReflectionIdle [index].ShowAndPlay ();
                }
            }
        };
        AddTimer (1, t => {
            if (onFinish != null)
                onFinish ();
        });
    }
    
    /// <summary>
    /// Handles the drag each frame. It records the start point on press, checks for a solve while
    /// held, keeps the line on the stars, clears drag state on release, eases the rotation toward
    /// its target and wraps the stored angles.
    /// </summary>
    public override void DoUpdate(float timeDelta) {
        base.DoUpdate(timeDelta);
        if (ReadyToRotate == true && m_boolCanStart == true) {
            if (!m_gameActivated) {
                m_gameActivated = true;
                ActivateStars();
            }

            // A drag begins only on a press that hits this object's mesh and only while the
            // current figure is unsolved.
            if (Input.GetMouseButtonDown (0) && m_win == false && MelsaZa.MG_Tool_Functions.MeshCast (gameObject, App.mousePosition)) {


                // делает чувствительность мыши 1:1
                var mouseOffsetInScreenPercents = (App.mousePosition - transform.position); //магия ниже увязывает MAX_ANGLE с оффсетом, переводя его в относительные градусы
                // Scales the cursor offset from the sphere centre so that half the collider width
                // maps to MAX_ROTATE_ANGLE degrees. With a width of 200, the factor is 70 / 100 =
                // 0.7, so an offset of 100 gives 70.
                float xOffset = MAX_ROTATE_ANGLE / (collider.bounds.size.x * 0.5f);
                float zOffset = MAX_ROTATE_ANGLE / (collider.bounds.size.y * 0.5f);
                mouseOffsetInScreenPercents = new Vector3(mouseOffsetInScreenPercents.x * xOffset, mouseOffsetInScreenPercents.y * zOffset, 0);

                // m_prevAngl only needs to be nonzero here. It acts as the "drag in progress" gate
                // for the held-button branch.
                m_prevAngl = new Vector3(
                    -mouseOffsetInScreenPercents.y, 
                    mouseOffsetInScreenPercents.x, 
                    0);
                
                m_isDrag = true;
                m_startDragPoint = App.mousePosition; // мы где щелкнули?!
                m_startContainerRotation = m_containerRotation; // Текущий vector3 rotation контейнера
            }


            // Runs every held frame. It checks whether the sphere has reached the solved
            // orientation.
            if (Input.GetMouseButton (0) && m_win == false && m_prevAngl != Vector3.zero && m_isDrag) {
                
                // делает чувствительность мыши 1:1
                var mouseOffsetInScreenPercents = (App.mousePosition - transform.position); //магия ниже увязывает MAX_ANGLE с оффсетом, переводя его в относительные градусы
                float xOffset = MAX_ROTATE_ANGLE / (collider.bounds.size.x * 0.5f);
                float zOffset = MAX_ROTATE_ANGLE / (collider.bounds.size.y * 0.5f);
                mouseOffsetInScreenPercents = new Vector3(mouseOffsetInScreenPercents.x * xOffset, mouseOffsetInScreenPercents.y * zOffset, 0);

                var newAngl = new Vector3(
                    -mouseOffsetInScreenPercents.y, 
                    mouseOffsetInScreenPercents.x, 
                    0);
                m_prevAngl = newAngl;
                
                // Resetting world Euler angles keeps each star sprite face-on while the sphere
                // turns its positions.
                foreach(var str in m_stars){
                    str.transform.eulerAngles = Vector3.zero;
                }

                // AutoCorrect already starts the 1 s snap to zero. Removing LocalRotateTo actions
                // stops any other rotation tween from fighting it.
                if(AutoCorrect(this.gameObject) && !m_win){
                    m_win = true;
                    if(m_currentFigure < m_starPoses.Length && ReadyToRotate == true)
                    {

                        actionManager.RemoveAllActionByType<Actions.LocalRotateTo>();
                        // GenerateFigure resets m_win, so if the next figure was built before this
                        // timer fires, the check keeps it from freezing the fresh figure.
                        AddTimer(1.5f, timer => {
                            if (m_win) // not a new figure, made in the same frame
                                ReadyToRotate = false;
                        });
                        OnFigureDone();
                    }
                }
            }

            // Stars move with the sphere every frame, so the line vertices are copied from their
            // world positions each frame. This relies on SetVertexCount having been given
            // m_stars.Count.
            for (int i = 0; i < m_stars.Count; i++) {

                lineRenderer.SetPosition (i, new Vector3 (m_stars [i].transform.position.x, m_stars [i].transform.position.y, m_stars [i].transform.position.z));
            }
            
            // Clearing the drag state here stops target updates. The rotation still eases on
            // through delta.
            if (Input.GetMouseButtonUp (0)) {
                m_isDrag = false;
                m_prevAngl = Vector3.zero;
                m_startDragPoint = null;
                m_startContainerRotation = null;
            }

            // The "|| delta" term keeps the sphere coasting toward m_containerTargetRotation after
            // release.
            if (Input.GetMouseButton (0) && m_isDrag || delta != Vector2.zero) {

                if (m_win == false) {

                    // The target equals the rotation at press time plus the cursor travel, with
                    // axes swapped. A vertical move of 30 units turns about x by 30 degrees.
                    if(m_startDragPoint != null && m_startDragPoint.Value != new Vector3(0,0,0)) {

                        delta = m_startDragPoint.Value - App.mousePosition;
                        m_containerTargetRotation = new Vector2(
                            m_startContainerRotation.Value.x + delta.y,
                            m_startContainerRotation.Value.y + delta.x);
                    }

                    // Ограничиваем скорость поворота
                    delta = easeDegrees(m_containerRotation, m_containerTargetRotation);
                    // Only 10 % of the remaining angle is applied each frame. From 100 toward 150,
                    // the step is 5.
                    m_containerRotation += new Vector3(delta.x, delta.y);
                    // визуально крутим
                    transform.eulerAngles = m_containerRotation;
                    foreach(var str in m_stars) {
                        str.transform.eulerAngles = Vector3.zero;
                    }
                }
            }
            // Keeps the stored angles within about ±360 by removing one turn per frame. The value
            // sent to the transform is the same angle either way.
            if(m_containerRotation.x > 360){
                m_containerRotation -= new Vector3(360, 0, 0);
            }else if(m_containerRotation.x < -360){
                m_containerRotation += new Vector3(360, 0, 0);
            }
            if(m_containerRotation.y > 360){
                m_containerRotation -= new Vector3(0, 360, 0);
            }else if(m_containerRotation.y < -360){
                m_containerRotation += new Vector3(0, 360, 0);
            }


          
        }
    }

    /// <summary>
    /// Rebuilds m_stars for one figure. It destroys the previous clones but keeps the main star,
    /// then places the main star at point 0 and a clone at each further point, all shifted by
    /// (+115, −40).
    /// </summary>
    private void GenerateStars(MelsaZa.PathVector3 t_poses)
    {
        // Перемещаем главную звезду
        m_starMain.transform.localPosition = Vector3.zero;
        // Ставим её на место
        if(m_stars != null)
        {
            if(m_stars.Count > 0)
            {
                // Stops at i > 0 so element 0, the reused m_starMain, is not destroyed.
                for(int i = m_stars.Count-1; i > 0; i--){
                    Destroy(m_stars[i].gameObject);
                }
            }
            m_stars.Clear();
        }
        
        // With one point or fewer, no new list is made, and the cleared list stays in use.
        if(t_poses.path.Count > 1)
        {
            m_stars = new List<Sprite>();
            
            // Перемещаем главную
            m_starMain.transform.position = new Vector3(t_poses[0].x + 115, t_poses[0].y - 40, m_starMain.transform.position.z);
            m_stars.Add(m_starMain);
            // Clones are added only when the path has more than two points.
            if (t_poses.path.Count > 2)
            {            
                for (int i = 1; i < t_poses.path.Count; i++)
                {
                    // Клонируем их
                    m_stars.Add(m_starMain.Clone());
                    // И ставим начальные координаты
                    m_stars[m_stars.Count-1].transform.position = new Vector3(t_poses[i].x + 115, t_poses[i].y - 40, m_starMain.transform.position.z);
                }
            }
        }
        // Stars are decoration. Ignoring the mouse lets presses reach the sphere's mesh cast.
        foreach (Sprite star in m_stars)
        {
            star.ignoreMouse = true;
        }
    }

    // Делает ограничение для угла поворота за кадр
    // чтобы защититься от скачков в угле поворота
    private Vector2 easeDegrees(Vector2 param1, Vector2 param2) {

        // Targets beyond ±720 are divided by their whole number of turns. For example, 800 has 2
        // turns, giving 800 / 2 = 400.
        if(param2.x > 720){
            var coef = (int)(param2.x / 360);
            param2.x = param2.x / coef;
        }
        if(param2.y > 720){
            var coef = (int)(param2.y / 360);
            param2.y = param2.y / coef;
        }
        if(param2.x < -720){
            var coef = (int)(Mathf.Abs(param2.x) / 360);
            param2.x = -(Mathf.Abs(param2.x) / coef);
        }
        if(param2.y < -720){
            var coef = (int)(Mathf.Abs(param2.y) / 360);
            param2.y = -(Mathf.Abs(param2.y) / coef);
        }

        // Takes the shortest signed difference per axis. From 350 to 10, the raw −340 becomes +20.
        var firstAngl = param2 - param1;

        if(firstAngl.x > 180){
            firstAngl -= new Vector2(360, 0);
        }else if(firstAngl.x < -180) {
         firstAngl += new Vector2(360, 0);
        }

        if(firstAngl.y > 180){
            firstAngl -= new Vector2(0, 360);
        }else if(firstAngl.y < -180){
            firstAngl += new Vector2(0, 360);
        }

        // Returning a tenth of the difference gives exponential easing. A 20-degree gap yields a
        // 2-degree step.
        float multiply = 0.1f;
        Vector2 angl2 = firstAngl * multiply;
        return angl2;
    }

    /// <summary>
    /// Shows every star, then fades the stars and line from their current alpha, which
    /// GenerateFigure set to 0, up to 0.8 over 0.5 s.
    /// </summary>
    private void ActivateStars()
    {
        if(stars != null)
        {
            foreach(var star in stars)
            {
                star.Show();
            }      
        }
  
        float test = starsOpacity;
        RunAction(Actions.FloatAction.Create("starsOpacity", this, 0.5f, test, 0.8f));
    }

    /// <summary>
    /// Resets per-figure state, builds stars from t_Dots and rebuilds the connecting line. It then
    /// turns the sphere to a random unsolved angle and sets ReadyToRotate.
    /// </summary>
    private void GenerateFigure(MelsaZa.PathVector3 t_Dots)
    {
        m_win = false;
        m_isDrag = false;
        ReadyToRotate = false;
        m_prevAngl = Vector3.zero;
        // Stars are placed while the sphere is unrotated, so their local positions match the
        // figure's layout.
        transform.eulerAngles = Vector3.zero;
        GenerateStars(t_Dots);
        foreach(var str in m_stars){
            // A random depth within ±radius/2 makes the stars spread apart as the sphere turns,
            // and line up only near zero rotation.
            str.transform.localPosition = new Vector3(str.transform.localPosition.x, str.transform.localPosition.y, str.transform.localPosition.z + Randomizer.Float(-(m_radius / 2), m_radius / 2));
        }

        if(sprt2.GetComponent<LineRenderer>() == null) {sprt2.gameObject.AddComponent<LineRenderer>();}

        lineRenderer = sprt2.GetComponent<LineRenderer>();
        lineRenderer.material = new Material(Shader.Find("vexillum/Sprites/Normal"));
        lineRenderer.SetColors(Color.red, Color.red);
        lineRenderer.SetWidth(4,4);
        // One vertex per star. DoUpdate writes positions for indexes 0..m_stars.Count−1.
        lineRenderer.SetVertexCount(m_stars.Count);

        {
            // The line starts invisible. ActivateStars fades it in together with the stars.
            Color color = lineRenderer.sharedMaterial.color;
            color.a = 0f;
            lineRenderer.sharedMaterial.color = color;
        }
        
        // Both axes start between 80 and 270 degrees, so each is at least 80 degrees from 0 or 360
        // and far outside CORRECT_RANGE.
        m_earlyContainerAngle = new Vector3(Randomizer.Float(80, 270), Randomizer.Float(80, 270), 0);
        transform.rotation = Quaternion.Euler(m_earlyContainerAngle);

        // All three rotation trackers start equal, so no easing happens until the player drags.
        m_startContainerRotation = m_earlyContainerAngle;
        m_containerTargetRotation = m_earlyContainerAngle;
        m_containerRotation = m_earlyContainerAngle;

        foreach (var s in m_stars) {

            s.transform.eulerAngles = Vector3.zero;
            s.opacity = 0f;
        }
        // From the second figure on, m_gameActivated is already true, so stars fade in here rather
        // than from DoUpdate.
        ReadyToRotate = true;
        if(m_gameActivated)
        {
            ActivateStars();
        }
    }

    // Вернули головоломку в начальное положение
    private bool AutoCorrect(GameObject obj)
    {
        // Unity reports local Euler angles in 0–360. Only the 0–10 side of each axis passes, so
        // 355 degrees does not count as solved.
        if(obj.transform.localEulerAngles.x < CORRECT_RANGE)
        {
            if(obj.transform.localEulerAngles.y < CORRECT_RANGE)
            {
                if(obj.transform.localEulerAngles.z < CORRECT_RANGE)
                {
                    // Tweens the remaining few degrees to exactly zero over 1 s, then reports the
                    // figure solved.
                    Vector3 lastRot = obj.transform.localEulerAngles;
                    RunAction(Actions.Vector3Action.Create("localEulerAngles", obj.transform, 1f, lastRot, Vector3.zero));
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Solves every remaining figure automatically. Each pass tweens the rotation to zero over 1 s,
    /// calls OnFigureDone, then waits 2 s.
    /// </summary>
    public void SkipMinigame() {
        // With the collider gone, the press check in DoUpdate no longer finds the mesh.
        Destroy(this.GetComponent<SphereCollider>());

        var forward = Actions.Vector3Action.Create("localEulerAngles", this.transform, 1f, this.transform.localEulerAngles, Vector3.zero);
        var call = Actions.CallFunc.Create(() => {
            OnFigureDone();
        });
        var nope = Actions.Nop.Create(2f);
        var seq1 = (Actions.Sequence)Actions.Sequence.Create (forward, call, nope);
        // The repeat count equals the figures left. With 3 figures and one already solved, the
        // sequence runs twice.
        var repeat = Actions.Repeat.Create (seq1, m_starPoses.Length - m_currentFigure);
        RunAction (repeat);

    }
}

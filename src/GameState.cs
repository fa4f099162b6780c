/// <summary>
/// Состояния игры 
/// </summary>
public enum GameState
{
    /// <summary>
    /// Хода нет, можно кликать
    /// </summary>
    CanMove, 

    /// <summary>
    /// Идет анимация свайпа
    /// </summary>
    InSwipeAnimation,

    /// <summary>
    /// Идет анимация уничтожения
    /// </summary>
    InDestroyAnimation,
    
    /// <summary>
    /// Идет анимация рушения блоков
    /// </summary>
    InMoveAnimation,

    /// <summary>
    /// Все, ходить больше нельзя!
    /// </summary>
    CantMove,

    /// <summary>
    /// Больше не нового игрока щелкают такие как мы
    /// </summary>
    Loose,

    /// <summary>
    /// Игрок победил
    /// </summary>
    Win,

    /// <summary>
    /// Идет анимация перемешивания
    /// </summary>
    InShuffleAnimation,

    /// <summary>
    /// В анимации исползьуется скилл
    /// </summary>
    InSkillAnimation,

    /// <summary>
    /// В этой стадии начинается анимация победы (моду это робит)
    /// </summary>
    InWinAnimationPre,

    /// <summary>
    /// В этой стадии начинается анимация дожидаемся закрытия попапа кварей, если не надо ничего выкупать в этом случае анимации нет
    /// </summary>
    InWinAnimationPre0,

    /// <summary>
    /// В этой идет анимация перехода между ходами букетеро
    /// </summary>
    PumpkinAnimation
}

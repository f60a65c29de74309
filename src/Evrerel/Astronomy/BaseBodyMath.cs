using Evrerel.Astronomy.Planets.Celestia;
using Evrerel.MathLib;

namespace Evrerel.Astronomy {
  /// <summary>
  /// Параметры орбитального движения и вращения светила.
  /// </summary>
  public abstract class BaseBodyMath : IBodyMath {

    protected OrbitCache cache;
    protected RotationModel _rotation;
    protected ReferenceFrame _bodyFrame;   //Ориентация экватора
    protected ReferenceFrame _orbitFrame;  //Ориентация линии узлов

    public abstract Vector3D GetPosition(double jd);

    /// <summary>
    /// Infinity defaults mark a model with no known period or size until a subclass sets them.
    /// </summary>
    protected double orbitPeriod = double.PositiveInfinity;
    protected double orbitSize = double.PositiveInfinity;
    protected double minValidDate = double.NegativeInfinity;
    protected double maxValidDate = double.PositiveInfinity;
    /// <summary>
    /// Higher values make the cubic spline between samples closer to a polyline; subclasses for
    /// transfers and halo orbits raise it to 10000.
    /// </summary>
    protected double curvature = 100;

    protected BaseBodyMath() { }

    /// <summary>
    /// Возвращает период обращения тела вокруг центрального тела.
    /// </summary>
    public virtual double OrbitPeriod(double jd) {
      return orbitPeriod;
    }

    /// <summary>
    /// Возвращает расстояние от центра дочернего тела до центра родительского тела.
    /// </summary>
    public virtual double OrbitSize(double jd) {
      return orbitSize;
    }

    /// <summary>
    /// Показатель кривизны — точность кубической сплайнии при большом изменении
    /// направления в следующей точке. Чем показатель выше, тем ближе к ломанной.
    /// </summary>
    public virtual double Curvature {
      get { return curvature; }
    }

    /// <summary>
    /// Проверяет, что математическая модель орбитального движения может быть испольована в расчетах.
    /// </summary>
    public bool Validate(double jd) {
      return minValidDate <= jd && jd <= maxValidDate;
    }

    #region IBodyProperties Members

    /// <summary>
    /// Значение кеширования для отдельно взятой математической модели орбитального движения.
    /// Кеш должен быть задан перед использованием модели в кешированных вычислениях.
    /// </summary>

    public OrbitCache Cache {
      get { return cache; }
      set { cache = value; }
    }

    /// <summary>
    /// Крайнее значение времени, для которого может быть выполнен расчет
    /// орбитального движения.
    /// </summary>

    public double MaxValidDate {
      get { return maxValidDate; }
      set { maxValidDate = value; }
    }

    /// <summary>
    /// Минимальное значение действительного времени орбитального движения.
    /// </summary>

    public double MinValidDate {
      get { return minValidDate; }
      set { minValidDate = value; }
    }

    #endregion

    #region IBodyMath Members

    public double RotationPeriod {
      get {
        // A body without a rotation model reports an infinite rotation period and identity
        // orientation.
        if (_rotation == null) {
          return double.PositiveInfinity;
        } else {
          return _rotation.Period;
        }
      }
    }

    public virtual bool HasRotation() {
      return _rotation != null;
    }

    public virtual QuaternionD GetSpin(double jd) {
      if (_rotation == null) {
        return QuaternionD.identity;
      }
      return _rotation.ComputeSpin(jd);
    }


    public virtual QuaternionD GetEquatorOrientation(double jd) {
      if (_rotation == null) {
        return QuaternionD.identity;
      } else {
        QuaternionD ret = _rotation.ComputeEquatorOrientation(jd);
        if (_bodyFrame == null) {
          return ret;
        } else {
          var baseFrame = _bodyFrame.getOrientation(jd);
          // The body frame is applied first, so the rotation model is expressed relative to that
          // frame.
          return ret * baseFrame;
        }
      }
    }

    #endregion

  }

}

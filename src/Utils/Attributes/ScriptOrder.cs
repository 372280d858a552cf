/*
 * Attribute holding an integer order, set through its constructor.
 */
using System;

namespace ru.alvivex.multiplayer_cars.Utils.Attributes
{
  public class ScriptOrder : Attribute
  {
    public int Order;

    public ScriptOrder(int order)
    {
      Order = order;
    }
  }
}

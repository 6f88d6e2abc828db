/*
 * Callback types Reiterator uses for one iteration step and for aborting.
 */
namespace MyLibrary {
  // --------------------------- DELEGATES DEFINITION ------------------------

  public delegate void AbortProc();
  public delegate bool OneIteration();

}

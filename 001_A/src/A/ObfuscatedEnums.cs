/*
 * Declares small int-backed enums with explicit values. EAV, IAV, OUI, PAI, SMB and VMB have no
 * member equal to 0, so default(T), or an unassigned field of one of these types, holds 0 and
 * matches no named member.
 */
namespace A {
  internal enum EAV {
    I= -1, V= 1, G= 2, T= 3
  }
  internal enum GUI {
    I= 0, V= 1
  }
  internal enum IAV {
    I= -1, V= 1
  }
  internal enum JUI {
    I= 0, V= 1
  }
  internal enum LGV {
    I= 0, V= 1, G= 2, T= 3, J= 4
  }
  internal enum MUI {
    I= 0, V= 1, G= 2
  }
  internal enum NOV {
    I= 0, V= 1, G= 2
  }
  internal enum OUI {
    I= 1, V= 2, G= 3
  }
  internal enum PAI {
    I= 1, V= 2, G= 3, T= 4, J= 5
  }
  internal enum POV {
    I= 0, V= 1, G= 2
  }
  internal enum QAI {
    I= 0, V= 1, G= 2, T= 3, J= 4
  }
  internal enum RAI {
    I= 0, V= 1
  }
  internal enum SMB {
    I= 1, V= -1
  }
  internal enum SUI {
    I= 0, V= 1, G= 2
  }
  internal enum TUI {
    I= 0, V= 1, G= 2, T= 3, J= 4, O= 5
  }
  internal enum VMB {
    I= 1, V= -1
  }
}

// Written for part 015 (the agent): namespaces that files of the agent import (using) and that hold no class any
// caller uses; declared so that those imports resolve (as the server's QlmWebService/ImportedNamespaces.cs does).
namespace QlmWin32Utils { }
namespace QlmWebResponseLib { }
namespace QlmCaptchaLib { }
namespace IsControlPanel.Utilities { }
namespace IsCommCtrl { }
namespace IsVisualStudios { }

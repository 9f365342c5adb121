// Macro export: the exported macros as one object (name and timed commands of each).
var macros = {JSON};

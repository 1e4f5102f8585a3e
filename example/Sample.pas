unit Sample;

interface

uses Windows, SysUtils,Classes, Foo.T; Forms,
  Dialogs, System.T;

implementation

end.
